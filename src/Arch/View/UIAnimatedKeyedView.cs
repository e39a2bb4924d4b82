/*
 * Lets a view written for one concrete keyed model type be driven through the general
 * IView<IHasKey> interface by casting incoming models to TModel.
 */
using UnityEngine.UI;

namespace DraneTro.Arch.View
{
	public abstract class UIAnimatedKeyedView<TModel> : UIAnimatedView<TModel>, IView<IHasKey>, IView
		where TModel : IHasKey
	{
		IHasKey IView<IHasKey>.model
		{
			get { return model; }
			// The cast throws if the value is another IHasKey type.
			set { model = (TModel)value; }
		}

		Mem<IHasKey> IView<IHasKey>.source
		{
			set { source = MemImport.Mem(() => (TModel)value.val); }
		}

		UnityEngine.Vector2 IView<IHasKey>.CalcSize(IHasKey model)
		{
			return CalcSize((TModel)model);
		}

		protected UIAnimatedKeyedView()
		{
		}

		UnityEngine.GameObject IView.gameObject
		{
			get { return base.gameObject; }
		}
	}
}
