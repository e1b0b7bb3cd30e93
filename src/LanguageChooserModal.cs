/*
 * Lists every language in the provided-languages table as a button labelled with that language's
 * own name. A click stores the language's code in internal settings, sends an analytics event and
 * refreshes the controller. Opening the modal also sends analytics and asks the ad manager for an
 * interstitial.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using AppSQL;

public class LanguageChooserModal : ModalView
{
    public LanguageChooserModal() : base()
    {
    }

    private void Start()
    {
        GetEngine().SendAnalytics("LanguageChooserModal", string.Empty);
        GetEngine().GetAdManager().TryInterstitial();

        this.AddView<IconTextView>().SetIcon(AppIcon.LANGUAGES).SetText(Language.CHANGE(Language.LANGUAGE));
        foreach(KeyValuePair<SystemLanguage, string> lang in Language.providedLangs)
        {
            // Copied into a local so that each button's closure keeps its own code.
            string isoCode = lang.Value;
            // The stored code doubles as a type name. An instance of that type is created only to
            // read its display name, so the name must resolve through Type.GetType.
            Language language = System.Activator.CreateInstance(System.Type.GetType(isoCode)) as Language;
            this.AddView<IconButtonView>().SetIcon(AppIcon.LANGUAGES).SetText(language.langName).OnClick(delegate ()
            {
                GetEngine().SendAnalytics("LanguageChanged", isoCode);
                InternalSettings.LanguageCode = isoCode;
                this.NotifyRegular(Language.CHANGED(Language.LANGUAGE));
                // The settings are written before the refresh, so the refreshed controller sees
                // the new language.
                RefreshController();
            });
        }
        
    }
}
