/*
 * Report type record holding a name, a nullable DeptID, a deletion flag, base content and preview
 * data, with per-property change tracking in a comma-separated list of bracketed names. A setter
 * appends its name only when the new value differs and the name is not yet present, Clone copies
 * the list along with the values, and the constructor assigns defaults and then empties the list.
 */
using System;

namespace Peltazo.Reports.Entities
{
    [Serializable]
    public class TypeEntity : ICloneable
    {
        private String modifiedProperties;
        /// <summary>
        ///  实体的修改标记
        /// </summary>
        public String ModifiedProperties
        {
            get
            {
                // Trimmed, with one trailing comma removed: "[Name],[DeptID]," reads as
                // "[Name],[DeptID]".
                String fieldsString = this.modifiedProperties.Trim();
                if (this.modifiedProperties.Trim().Length > 0 && this.modifiedProperties.Trim().EndsWith(","))
                {
                    fieldsString = this.modifiedProperties.Substring(0, this.modifiedProperties.Trim().Length - 1);
                }
                return fieldsString;
            }

            set { this.modifiedProperties = value; }
        }

        public Object Clone()
        {
            // The copy's flags are overwritten with the source's, and the Content and PreviewData
            // arrays are shared, not duplicated.
            TypeEntity result = new TypeEntity();
            result.ID = this.ID;
            result.Name = this.Name;
            result.DeptID = this.DeptID;
            result.Deleted = this.Deleted;
            result.Content = this.Content;
            result.PreviewData = this.PreviewData;
            result.modifiedProperties = this.modifiedProperties;
            return result;
        }

        private int iD;
        public int ID
        {
            get { return iD; }
            set
            {
                if (value != iD && this.modifiedProperties.IndexOf("[ID]") < 0)
                {
                    this.modifiedProperties += "[ID],";
                }
                iD = value;
            }
        }
        private String name;
        public String Name
        {
            get { return name; }
            set
            {
                if (value != name && this.modifiedProperties.IndexOf("[Name]") < 0)
                {
                    this.modifiedProperties += "[Name],";
                }
                name = value;
            }
        }
        private Int32? deptID;
        public Int32? DeptID
        {
            get { return deptID; }
            set
            {
                // Nullable comparison: null to 5 or 5 to null counts as a change, null to null
                // does not.
                if (value != deptID && this.modifiedProperties.IndexOf("[DeptID]") < 0)
                {
                    this.modifiedProperties += "[DeptID],";
                }
                deptID = value;
            }
        }
        private Boolean deleted;
        public Boolean Deleted
        {
            get { return deleted; }
            set
            {
                if (value != deleted && this.modifiedProperties.IndexOf("[Deleted]") < 0)
                {
                    this.modifiedProperties += "[Deleted],";
                }
                deleted = value;
            }
        }
        private Byte[] content;
        public Byte[] Content
        {
            get { return content; }
            set
            {
                if (value != content && this.modifiedProperties.IndexOf("[Content]") < 0)
                {
                    this.modifiedProperties += "[Content],";
                }
                content = value;
            }
        }
        private Byte[] previewData;
        public Byte[] PreviewData
        {
            get { return previewData; }
            set
            {
                // As with Content, arrays compare by reference, so only a different array object
                // sets the flag.
                if (value != previewData && this.modifiedProperties.IndexOf("[previewData]") < 0)
                {
                    this.modifiedProperties += "[previewData],";
                }
                this.previewData = value;
            }
        }

        public override string ToString()
        {
            return base.ToString();
        }

        public TypeEntity()
        {
            // Must be non-null before the setters, which call IndexOf on it, and is cleared after
            // them; the defaults below equal the fields' initial values, so none of them adds a
            // flag anyway.
            this.modifiedProperties = String.Empty;
            this.ID = 0;
            this.Name = null;
            this.DeptID = null;
            this.Deleted = false;
            this.Content = null;
            this.PreviewData = null;
            this.modifiedProperties = String.Empty;
        }

    }
}
