/*
 * Renders a button whose label comes from a string atom and whose click runs the model's action.
 * TextButton is a plain model holding both.
 */
using DraneTro.Async;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DraneTro.Arch.View.Primitives
{
    public sealed class TextButtonView : UIView<ITextButton>
    {
        [SerializeField, NotNull] private TMP_Text m_text;
        [SerializeField, NotNull] private Button m_button;

        protected override void Awake()
        {
            base.Awake();
            
            // Added once in Awake. The lambda reads model at click time, so it follows later model
            // changes.
            m_button.onClick.AddListener(() => model.onTap.TryInvoke());
        }
        
        protected override void Render()
        {
            base.Render();
            
            m_text.text = model.text.value;
        }
    }
    
    public class TextButton : ITextButton
    {
        public IAtom<string> text { get; private set; }
        public System.Action onTap { get; private set; }

        public TextButton(IAtom<string> text, System.Action onTap)
        {
            this.text = text;
            this.onTap = onTap;
        }
    }
}
