/*
 * Reports whether the system language is any of Unity's three Chinese values, so text can be shown
 * in Chinese or in English.
 */
using UnityEngine;

namespace DRADELIX
{
    /// <summary>
    /// 语言：系统语言为中文时显示中文，否则显示英文。
    /// </summary>
    public class LocalizationManager : MonoBehaviour
    {
        public static LocalizationManager instance;

        void Awake()
        {
            instance = this;
        }

        public bool IsChinese()
        {
            var language = Application.systemLanguage;
            return language == SystemLanguage.Chinese || language == SystemLanguage.ChineseSimplified || language == SystemLanguage.ChineseTraditional;
        }
    }
}
