/*
 * Tweens a game object's uniform local scale from start to end over time seconds, setting x, y and
 * z to the same value.
 */
using UnityEngine;

namespace CutSceneOps
{
    public class Scale : ICutSceneOp
    {
        Tween _tween;
        bool _blocking;
        GameObject _target;

        public Scale(GameObject go, float start, float end, float time, bool blocking)
        {
            _target = go;
            _tween = new Tween(start, end, time);
            _blocking = blocking;
        }

        public void Update()
        {
            _tween.Update (Time.deltaTime);
            _target.transform.localScale = Vector3.one * _tween.Value;
        }

        public bool IsFinished
        {
            get{ return _tween.IsFinished(); }
        }

        public bool IsBlocking
        {
            get{ return _blocking; }
        }
    }
}
