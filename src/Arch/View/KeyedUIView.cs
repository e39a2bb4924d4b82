/*
 * Lets a typed view be driven through IView<IHasKey> by casting models in and out, so a model of
 * another type fails the cast.
 */
using DraneTro.Async;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;

namespace DraneTro.Arch.View
{
    public abstract class KeyedUIView<TModel> :
            UIView<TModel>,
            IView<IHasKey>
            where TModel : IHasKey
    {
        IHasKey IView<IHasKey>.model
        {
            get => model;
            set => model = (TModel) value;
        }
        
        Mem<IHasKey> IView<IHasKey>.source
        {
            // Each read of the new source re-reads value.val and casts it.
            set => source = MemImport.Mem(() => (TModel) value.val);
        }
        
        Vector2 IView<IHasKey>.CalcSize(IHasKey model) => CalcSize((TModel) model);
    }
}
