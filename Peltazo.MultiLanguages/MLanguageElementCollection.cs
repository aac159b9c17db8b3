/*
 * Holds the configured languages as a keyed configuration collection. The config reader creates an
 * MLanguageElement for each add entry and keys it by its Name, and the loader walks the entries to
 * build one resource table per language. Callers can add entries and look them up by index or by
 * name, while removal and clearing stay protected.
 */
using System;
using System.Configuration;

namespace Peltazo.MultiLanguages
{
    /// <summary>
    /// 描述：多语言配置集合
    /// 日期：2013-01-05
    /// </summary>
    public class MLanguageElementCollection : ConfigurationElementCollection
    {
        public MLanguageElementCollection()
        {
            MLanguageElement element = (MLanguageElement)CreateNewElement();
            Add(element);
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get
            {
                // AddRemoveClearMap lets the config use add, remove and clear entries and keeps
                // the entries keyed through GetElementKey.
                return ConfigurationElementCollectionType.AddRemoveClearMap;
            }
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new MLanguageElement();
        }

        /// <summary>
        /// The language name is the key, so two entries with the same name collide and duplicates
        /// are rejected by the BaseAdd override below.
        /// </summary>
        protected override Object GetElementKey(ConfigurationElement element)
        {
            return ((MLanguageElement)element).Name;
        }


        public new string AddElementName
        {
            get
            {
                return base.AddElementName;
            }
            set
            {
                base.AddElementName = value;
            }
        }

        public new string ClearElementName
        {
            get
            {
                return base.ClearElementName;
            }
            set
            {
                base.ClearElementName = value;
            }
        }

        public new int Count
        {
            get { return base.Count; }
        }

        public MLanguageElement this[int index]
        {
            get { return (MLanguageElement)BaseGet(index); }
            // Replaces in place by removing whatever sits at the index and then inserting the new
            // element at that same position, so the order of the other entries is kept.
            set
            {
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }

                BaseAdd(index, value);
            }
        }

        public new MLanguageElement this[string name]
        {
            get { return (MLanguageElement)BaseGet(name); }
        }

        /// <summary>
        /// Returns -1 when the element is not in the collection, as BaseIndexOf does.
        /// </summary>
        public int IndexOf(MLanguageElement language)
        {
            return BaseIndexOf(language);
        }

        public void Add(MLanguageElement language)
        {
            BaseAdd(language);
        }

        /// <summary>
        /// Passing true makes a duplicate name throw instead of silently replacing the existing
        /// language.
        /// </summary>
        protected override void BaseAdd(ConfigurationElement element)
        {
            BaseAdd(element, true);
        }

        /// <summary>
        /// The element is removed by its Name key only after the index check confirms it belongs to
        /// this collection.
        /// </summary>
        protected void Remove(MLanguageElement language)
        {
            if (BaseIndexOf(language) >= 0)
                BaseRemove(language.Name);
        }

        protected void Remove(int index)
        {
            BaseRemoveAt(index);
        }

        protected void Remove(string name)
        {
            BaseRemove(name);
        }

        protected void Clear()
        {
            BaseClear();
        }

    }
}
