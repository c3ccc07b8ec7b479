/*
 * Moves the main camera from wherever it is when the operation first runs to a target point.
 * Progress follows a 0-to-1 tween with the given easing over the given duration.
 */
using UnityEngine;

namespace CutSceneOps
{
    public class MoveCamera : ICutSceneOp
    {
        Tween _tween;
        Vector3 _origin;
        Vector3 _target;
        Camera _camera;
        IsoCamera _isoCam;
        bool _isoCamEnabled;
        bool _firstTimeFlag;
        bool _isBlocking;
        GameObject _lookAt;
        eCamMoveType _moveType;
        public MoveCamera(
            Vector3 target, 
            Tween.TweenFunction tweenF, 
            bool blocking = true, 
            eCamMoveType moveType = eCamMoveType.Move,
            float duration = 2f,
            GameObject lookAt = null)
        {
            _isBlocking = blocking;
            _firstTimeFlag = false;
            _tween = new Tween(0f, 1f, duration, tweenF);
            _camera = MainScript.Main.CameraController.Camera;

            _isoCam = MainScript.Main.CameraController.IsoCamera;            

            _lookAt = lookAt;

            _moveType = moveType;
            // In Target mode the offset from the iso camera to its focus is measured now. It is
            // subtracted so that the focus, not the camera, ends up on target.
            if (moveType == eCamMoveType.Target)
            {
                var offset = _isoCam.Focus.gameObject.transform.position - _isoCam.gameObject.transform.position;
                _target = target - offset;
            }
            else
            {
                _target = target;
            }
        }        

        public void Update()
        {            
            // The origin and the prior Override value are captured on the first Update rather than
            // in the constructor. This way camera moves made by earlier ops are included.
            if(_firstTimeFlag == false)
            {
                _firstTimeFlag = true;
                _origin = _camera.gameObject.transform.position;
                _isoCamEnabled = _isoCam.Override;                                
                _isoCam.Override = true;                
            }

			_tween.Update (Time.deltaTime);

            float val = _tween.Value;            
			_camera.gameObject.transform.position = Vector3.Lerp(_origin, _target, val);

            // MoveAndLook turns the iso camera toward lookAt every frame, so that mode needs a
            // non-null lookAt.
            if(_moveType == eCamMoveType.MoveAndLook)
            {
                MainScript.Main.CameraController.IsoCamera.transform.LookAt(_lookAt.transform.position);
            }

            if(_tween.IsFinished())
            {
                // Restores the Override value saved on the first Update once the move completes.
                _isoCam.Override = _isoCamEnabled;
            }
        }

        public bool IsFinished
        {
            get{ return _tween.IsFinished(); }
        }

        public bool IsBlocking
        {
            get{ return _isBlocking; }
        }
    }    
}
