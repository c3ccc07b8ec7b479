/*
 * Runs a list of cut scene operations in order, and itself counts as one operation so that cut
 * scenes can nest.
 */
using UnityEngine;

namespace CutSceneOps
{    
    public class CutScene : ICutSceneOp
    {        
        int _index;
        ICutSceneOp[] _opList;
        bool _isBlocking;
        public CutScene(ICutSceneOp[] operations, bool isBlocking = false)
        {            
            _index = 0;
            _opList = operations;
            _isBlocking = isBlocking;
        }

        /// <summary>
        /// Each frame updates every unfinished op until an unfinished blocking op has run. Later
        /// ops wait, while non-blocking ops before it run alongside it.
        /// </summary>
        public void Update()
        {
            _index = _opList.Length - 1;

            for (int i = 0; i < _opList.Length; ++i)
            {
                if (_opList [i].IsFinished == false)
                {
                    _opList [i].Update ();

                    if (_opList [i].IsBlocking)
                    {
                        _index = i;
                        break;
                    }
                }
            }
        }

        public bool IsFinished
        {
            // True only when no blocking op stopped this frame's pass and the last op has
            // finished.
            get{ return _index == _opList.Length - 1 && _opList [_index].IsFinished; }
        }

        public bool IsBlocking
        {
            get{ return _isBlocking; }
        }
    }
}
