/*
 * Turns a game object to face a point on the horizontal plane, with the vertical offset dropped.
 * RotateToXZ turns smoothly until U.IsFacingXZ passes, the target is gone or a timeout expires.
 * SnapToRotateXZ turns in a single Update.
 */
using UnityEngine;

namespace CutSceneOps
{
    public class RotateToXZ : ICutSceneOp
    {
        GameObject _go;
        GameObject _target;
        float _timeout = -1;
        bool _finished;
        bool _blocking;

        public RotateToXZ(GameObject go, GameObject t, float timeout = -1, bool blocking = false)
        {            
            _go = go;
            _target = t;
            _timeout = timeout;
            _blocking = blocking;
        }

        public void Update()
        {
            // A null target, including a destroyed Unity object, ends the op at once.
            if(_target == null)
            {
                _finished = true;
                return;
            }

            var dirToTarget = _target.transform.position - _go.transform.position;
            dirToTarget.y = 0;
            dirToTarget.Normalize();
            // The slerp factor is deltaTime times 5, so at 60 fps each frame closes about 8
            // percent of the remaining angle.
            _go.transform.rotation = Quaternion.Slerp(_go.transform.rotation, 
                Quaternion.LookRotation(dirToTarget), 
                Time.deltaTime * 5);

            if(U.IsFacingXZ(_go, _target.transform.position, 10f))
            {
                _finished = true;
                return;
            }
            
            // A timeout of -1 means wait indefinitely. After expiry it is set back to -1 so the
            // countdown stops.
            if(_timeout != -1)
            {
                _timeout -= Time.deltaTime;
                
                if(_timeout < 0)
                {
                    _finished = true;
                    _timeout = -1f;
                }
            }
        }

        public bool IsFinished
        {
            get{ return _finished; }
        }

        public bool IsBlocking
        {
            get{ return false; } 
        }
    }

    public class SnapToRotateXZ : ICutSceneOp
    {
        GameObject _go;
        Vector3 _target;
        bool _finished;
        public SnapToRotateXZ(GameObject go, Vector3 target)
        {
            _go = go;
            _target = target;
            _finished = false;
        }

        /// <summary>
        /// Only the first Update rotates the object. Later calls do nothing.
        /// </summary>
        public void Update()
        {
            if(_finished == false)
            {
                var dirToTarget = _target - _go.transform.position;
                dirToTarget.y = 0;
                dirToTarget.Normalize();
                _go.transform.forward = dirToTarget;
                _finished = true;
            }

        }

        public bool IsFinished
        {
            get{ return _finished; }
        }

        public bool IsBlocking
        {
            get{ return false; } 
        }
    }
}
