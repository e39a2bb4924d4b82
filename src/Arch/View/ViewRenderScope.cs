/*
 * Tracks a view's place in the render tree. Register adds the view as a child of the element
 * currently rendering and captures that moment's ViewContext. Enter makes the view current and
 * restores the captured context, and Dispose puts the previous element and context back.
 */
using System;

namespace DraneTro.Arch.View
{
    public class ViewRenderScope
    {
        class Scope : IDisposable
        {
            private bool linkedFirstRender;
            private int linkedChildIndex;
            
            private IViewTreeElement prevElement;
            private bool prevFirstRender;
            private int prevChildIndex;
            
            public void Link(IViewTreeElement self)
            {
                if (UIView.currentElement != null)
                    UIView.currentElement.AddChild(self);
                
                linkedFirstRender = ViewContext.FirstRender;
                linkedChildIndex = ViewContext.ChildIndex;
            }
            
            public void Enter(IViewTreeElement self)
            {
                prevElement = UIView.currentElement;
                UIView.currentElement = self;
                
                prevFirstRender = ViewContext.FirstRender;
                prevChildIndex = ViewContext.ChildIndex;
                
                ViewContext.FirstRender = linkedFirstRender;
                ViewContext.ChildIndex = linkedChildIndex;
            }

            public void Dispose()
            {
                // Only the first render after a link sees the captured FirstRender; later
                // re-renders see false.
                linkedFirstRender = false;
                
                ViewContext.FirstRender = prevFirstRender;
                ViewContext.ChildIndex = prevChildIndex;
                
                UIView.currentElement = prevElement;
            }
        }
        
        /// <summary>
        /// One Scope is reused for every Enter on this view.
        /// </summary>
        private Scope m_scope = new Scope();

        public void Register(IViewTreeElement self)
        {
            m_scope.Link(self);
        }
        
        public IDisposable Enter(IViewTreeElement self)
        {
            m_scope.Enter(self);
            return m_scope;
        }
    }
}
