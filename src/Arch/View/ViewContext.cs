/*
 * Static render context shared by every view: FirstRender and ChildIndex are saved and restored
 * around each view's render.
 */
namespace DraneTro.Arch.View
{
    using System;

    public static class ViewContext
    {
        public static bool FirstRender;
        public static int ChildIndex;
        
        private struct FirstRenderScopeStruct : IDisposable
        {
            private bool m_old;

            /// <summary>
            /// The int is ignored. Disposing restores the saved flag, so nested scopes unwind in
            /// order.
            /// </summary>
            public FirstRenderScopeStruct(int unused)
            {
                m_old = FirstRender;
                FirstRender = true;
            }
            
            public void Dispose()
            {
                FirstRender = m_old;
            }
        }
        
        public static IDisposable FirstRenderScope()
        {
            return new FirstRenderScopeStruct(0);
        }
    }
}
