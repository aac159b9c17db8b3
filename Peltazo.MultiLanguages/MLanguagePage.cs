/*
 * Base page that turns expression keys into text for the current language, using
 * MLanguageResource.Organizations as the source. The generated page code calls ImplementMLanguage.
 */
using System;

namespace Peltazo.MultiLanguages
{
    /// <summary>
    /// 描述：多语言的BasePage
    /// 日期：2013-01-05
    /// </summary>
    public class MLanguagePage : System.Web.UI.Page
    {
        public string ImplementMLanguage(Type ControlType, string ControlID, string TextToTranslate, string PropertyName)
        {

            // Splitting on dots means "Menu.Save" looks up key Save in group Menu only. A plain
            // "Save" searches every group and returns the first hit in dictionary order.
            string[] ResourceEntries = TextToTranslate.Split(".".ToCharArray());
            if (ResourceEntries.Length == 1)
            {
                foreach (var section in MLanguageResource.Organizations.Values)
                {
                    if (section.ContainsKey(ResourceEntries[0]))
                    {
                        return section[ResourceEntries[0]];
                    }
                }
            }

            // With more than two parts, only the first two are used, so "Menu.Save.X" still reads
            // key Save in group Menu.
            if (ResourceEntries.Length > 1)
            {
                if (MLanguageResource.Organizations.ContainsKey(ResourceEntries[0]))
                {
                    if (MLanguageResource.Organizations[ResourceEntries[0]].ContainsKey(ResourceEntries[1]))
                    {
                        return MLanguageResource.Organizations[ResourceEntries[0]][ResourceEntries[1]];
                    }
                }
            }
            
            // A key that no group holds ends here with an empty string.
            return string.Empty;
        }

    }
}
