// Part of the plain stand-in for the Unity engine: UnityEngine.UI (Image).
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        [SerializeField] float m_FillAmount = 1f;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }
}
