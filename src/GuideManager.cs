using UnityEngine;

namespace Assets.Scripts.UI.Guide
{
    /// <summary>
    /// Step-by-step guides for a new player. Each guide is a panel the scene provides, shown once;
    /// while one is on screen the back key is ignored.
    /// </summary>
    public class GuideManager : MonoBehaviour
    {
        public enum EnumGuideType
        {
            LevelUp
        }

        public static GuideManager Instance { get; private set; }

        [SerializeField]
        private bool m_enable = false;

        public GameObject[] guides;     // indexed by EnumGuideType

        private GameObject m_currentGuide;

        /// <summary>
        /// True while the guides run; a run then ends without the finish shop.
        /// </summary>
        public bool Enable
        {
            get { return m_enable; }
        }

        /// <summary>
        /// True while a guide is on screen; it leaves when its panel is hidden.
        /// </summary>
        public bool IsActivity
        {
            get { return m_currentGuide != null && m_currentGuide.activeSelf; }
        }

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Shows the guide of this type the first time it is asked for while guides run.
        /// </summary>
        public void Show(EnumGuideType type)
        {
            int index = (int)type;
            string seenKey = "Guide_" + type;
            if (!m_enable || index >= guides.Length || GameState.GetInt(seenKey) == 1)
                return;

            GameState.SetInt(seenKey, 1);
            m_currentGuide = guides[index];
            m_currentGuide.SetActive(true);
        }
    }
}
