/*
 * Adds to the generic language-entity logic a check of whether a key code is still free.
 */
using System;
using System.Collections.Generic;
using Peltazo.Platform.IBLL;
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.BLL
{
    public class LanguageBll : BaseBll<LanguageEntity, string>, ILanguageBll
    {
        /// <summary>
        /// 根据代码，判断代码是否可以存储
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool IsAdd(string code)
        {
            List<QuerySetHelper> setValue = new List<QuerySetHelper>();
            setValue.Add(new QuerySetHelper { SetName = "code", SetType = typeof(String), SetValue = code });
            // Any LanguageEntity already holding this KeyCode makes the code unavailable, so false
            // means a duplicate.
            if (this.BaseDal.FindByQuery("from LanguageEntity where KeyCode=:code", setValue) != null)
            {
                return false;
            }
            return true;
        }

    }
}
