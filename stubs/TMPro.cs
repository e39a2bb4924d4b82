// Plain stand-in for TextMesh Pro's TMP_Text members that DraneTro calls, since Unity and
// TextMesh Pro aren't on this machine. Concrete, so a host can AddComponent it.
using UnityEngine;

namespace TMPro
{
	public class TMP_Text : MonoBehaviour
	{
		[SerializeField] private string m_text = "";

		public string text
		{
			get { return m_text; }
			set { m_text = value; }
		}
	}
}
