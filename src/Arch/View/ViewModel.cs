/*
 * Base model carrying a key, with empty hooks that UIView calls when a view attaches or detaches.
 */
namespace DraneTro.Arch.View
{
    public abstract class ViewModel : IViewModel, IHasKey
    {
        private readonly Key m_key;

        public Key key => m_key;

        public ViewModel(Key key)
        {
            m_key = key;
        }

        public virtual void DidViewAttached() { }

        public virtual void DidViewDetached() { }
    }
}
