/*
 * Exposes one lazily created QuestManager and reports the current quest as the first active quest
 * of the player quest system.
 */
using UnityEngine;

namespace RFUniverse.Managers
{
    public class QuestManager : MonoBehaviour
    {
        private static QuestManager _instance;

        public QuestData racketCoursesQuest;

        public static QuestManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("QuestManager").AddComponent<QuestManager>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Awake replaces any stored instance, so the most recently awakened component is the one
        /// returned.
        /// </summary>
        public void Awake()
        {
            _instance = this;
        }

        public QuestData GetCurrentQuest()
        {
            return PlayerQuestSystem.instance.NthActiveQuest(0);
        }
    }
}
