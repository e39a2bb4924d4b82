/*
 * Base driver that UIView calls for show and hide. These defaults toggle the GameObject at once
 * and return Future.Value().
 */
using System;
using DraneTro.Async;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DraneTro.Arch.View
{
    [DisallowMultipleComponent]
    public abstract class ViewAnimationDriver : MonoBehaviour
    {
        public virtual Future Show(IView view)
        {
            view.gameObject.SetActive(true);
            return Future.Value();
        }
        
        public virtual Future Hide(IView view)
        {
            view.gameObject.SetActive(false);
            return Future.Value();
        }
    }
}
