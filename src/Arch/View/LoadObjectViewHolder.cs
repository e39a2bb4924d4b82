/*
 * Shows or hides up to four Inspector-assigned panels and an error label to match a load state,
 * skipping any field left unassigned.
 */
namespace DraneTro.Arch.View
{
    using System;
    using TMPro;
    using UnityEngine;

    [Serializable]
    public sealed class LoadObjectViewHolder
    {
        [SerializeField] private GameObject m_loadingPanel;
        [SerializeField] private GameObject m_valuePanel;
        [SerializeField] private GameObject m_errorPanel;
        [SerializeField] private GameObject m_undefinedPanel;
        
        [SerializeField] private TMP_Text m_errorText;

        public void Set(ILoadObject model)
        {
            // State is tested as flags, so the panels are independent: Loading together with Error
            // shows both. The undefined panel needs an exact match.
            if (m_loadingPanel)
                m_loadingPanel.SetActive((model.state & LoadObjectState.Loading) != 0);

            if (m_errorPanel)
                m_errorPanel.SetActive((model.state & LoadObjectState.Error) != 0);

            if (m_valuePanel)
                m_valuePanel.SetActive((model.state & LoadObjectState.Value) != 0);

            if (m_undefinedPanel)
                m_undefinedPanel.SetActive(model.state == LoadObjectState.Undefined);

            // The error text is copied whatever the state is.
            if (m_errorText)
                m_errorText.text = model.error;
        }
    }
}
