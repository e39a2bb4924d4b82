/*
 * Binds a MonoBehaviour view to a model held in a Mem, rendering through a ReactionAtom that runs
 * RenderAction. Setting model or source registers the view under whatever view is currently
 * rendering, then forces a render. That render swaps the model only when ShouldModelUpdate says
 * so, calling the hooks around the swap. While Render runs, this view is the current element, so
 * child views given sources inside it add themselves to m_children, and ResetModel later cascades
 * down that list.
 */
using System;
using System.Collections.Generic;
using DraneTro.Async;
using DraneTro.Tweens;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using Klak.Wiring;

namespace DraneTro.Arch.View
{
    [NodeOptions(
        color = NodeOptions.Color.Pink,
        canCopy = false,
        canDelete = false)]
    public abstract class UIView<TModel> :
            UIBehaviour,
            IView<TModel>,
            IViewTreeElement,
            INodeBase
    {
        [SerializeField] 
        private ViewAnimationDriver m_animationDriver;
        
        /// <summary>
        /// True only between a non-null model arriving in RenderAction and the next ResetModel.
        /// m_model is meaningful only while it is set.
        /// </summary>
        [NonSerialized] private bool m_hasModel = false;
        [NonSerialized] private bool m_hasSource = false;

        [SerializeField, HideInInspector]
        Vector2 _wiringNodePosition = new Vector2(0f, 0f);
        
        private TModel m_model;
        private Mem<TModel> m_source;
        private readonly ViewRenderScope m_renderScope = new ViewRenderScope();
         
        /// <summary>
        /// Rebuilt on every render: it is cleared right before Render, then refilled as child views
        /// register during it.
        /// </summary>
        private readonly List<IViewTreeElement> m_children = new List<IViewTreeElement>();

        private ReactionAtom m_renderAtom;

        // CONTRACT
        public bool hasModel => m_hasModel;
        
        public TModel model
        {
            get => m_model;
            set
            {
                if (value == null)
                    ResetModel();
                else
                    SetSourceInternal(value);
            }
        }
        
        public Mem<TModel> source
        {
            set => SetSourceInternal(value);
        }
        
        public RectTransform rectTransform => (RectTransform) transform;

        /// <summary>
        /// Registers before rendering so the link captures the parent's current element and
        /// ViewContext values. The reaction is created once and reused for later sources.
        /// </summary>
        private void SetSourceInternal(Mem<TModel> source)
        {
            m_renderScope.Register(this);

            m_renderAtom ??= new ReactionAtom(RenderAction);
            m_hasSource = true;
            m_source = source;
            
            m_renderAtom.Update(force: true);
        }

        private void ResetModel()
        {
            // ReSharper disable once InvertIf
            if (m_hasSource)
            {
                m_source = default;
                m_hasSource = false;
                
                m_renderAtom.Unlink();
                
                // ReSharper disable once InvertIf
                if (m_hasModel)
                {
                    // Teardown order is WillModelReset, then the children's reset, then the
                    // model's DidViewDetached. If no model was ever rendered, only the source is
                    // dropped.
                    WillModelReset();

                    foreach (var child in m_children)
                        child.ResetModel();
                    
                    DetachViewFromModel(m_model);
                    
                    m_model = default;
                    m_hasModel = false;
                }
            }
        }
        
        void IView.ResetModel() => ResetModel();

        void IViewTreeElement.AddChild(IViewTreeElement view)
        {
            m_children.Add(view);
        }
        
        void IViewTreeElement.ResetModel()
        {
            ResetModel();
        }
        
        private void RenderAction()
        {
            var nextModel = m_source.val;

            // A source that yields null leaves any existing model untouched and skips rendering.
            if (nextModel == null)
                return;

            // Example: with the default ShouldModelUpdate, an equal next model keeps the old
            // instance and only re-renders. A different model is detached and WillModelReset runs,
            // then DidModelSet and DidViewAttached run for the new one.
            if (!m_hasModel || ShouldModelUpdate(ref m_model, ref nextModel))
            {
                if (m_hasModel)
                {
                    DetachViewFromModel(m_model);
                    WillModelReset();
                }
                
                m_hasModel = true;
                m_model = nextModel;

                DidModelSet();
                AttachViewToModel(nextModel);
            }

            // Rendering happens inside the scope so children link to this view. An inactive view
            // keeps its old children and is rendered later by OnEnable.
            using (m_renderScope.Enter(this))
            {
                if (isActiveAndEnabled && gameObject.activeSelf)
                {
                    m_children.Clear();
                    Render();   
                }
            }
        }

        /// <summary>
        /// The default swaps when the models are not Equal. The call is made on nextModel, which
        /// RenderAction has already checked for null.
        /// </summary>
        protected virtual bool ShouldModelUpdate(
            ref TModel prevModel,
            ref TModel nextModel)
        {
            return !nextModel.Equals(prevModel);
        }
        
        public virtual Vector2 CalcSize(TModel model)
        {
            return rectTransform.rect.size;
        }
        
        protected override void OnEnable()
        {
            base.OnEnable();
            
            // Catches up on renders skipped while the object was inactive.
            if (m_hasSource)
                m_renderAtom.Update(force: true);
        }

        // CALLBACKS
        protected virtual void DidModelSet() { }

        protected virtual void WillModelReset() { }
        
        protected virtual void Render() { }
        
        /// <summary>
        /// Without an animation driver, activates the GameObject synchronously inside a Future.
        /// </summary>
        public virtual Future Show()
        {
            if (m_animationDriver != null)
                return m_animationDriver.Show(this);
            return Future.Sync(() => gameObject.SetActive(true));
        }
        
        public virtual Future Hide()
        {
            if (m_animationDriver != null)
                return m_animationDriver.Hide(this);
            return Future.Sync(() => gameObject.SetActive(false));
        }

        private static void DetachViewFromModel(TModel model)
        {
            if (model is IViewModel viewModel)
                viewModel.DidViewDetached();
        }
        
        private static void AttachViewToModel(TModel model)
        {
            if (model is IViewModel viewModel)
                viewModel.DidViewAttached();
        }
    }
}
