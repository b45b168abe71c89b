/*
 * Each frame while debug mode is on and localizer settings exist, steps the language forward or
 * back as the settings checks allow, then reports the new language to the dev console and the
 * debug log.
 */
using CydaRex.Localization;
using UnityEngine;

namespace CydaRex.Debugging
{
    public class CydaRexDebugInputs : MonoBehaviour
    {
        void Update()
        {
            if (!DebugManager.DebugMode) 
                return;

            if (Localizer.mlocalizerSettings != null)
            {
                // Next is checked first, so if both directions are allowed in one frame, only the
                // next language is selected.
                if (LocalizerSettings.CanSelectNextLanguage())
                {
                    Localizer.SelectNextLanguage();
                    DebugManager.Instance.LogDevConsole(Localizer.language);
                    TPDebug.Log("Language has changed => " + Localizer.language, this);
                }
                else if (LocalizerSettings.CanSelectPreviousLanguage())
                {
                    Localizer.SelectPreviousLanguage();
                    DebugManager.Instance.LogDevConsole(Localizer.language);
                    TPDebug.Log("Language has changed => " + Localizer.language, this);
                }
            }
        }

    }
}
