/*
 * Template record belonging to a report type through TypeID, with the same change tracking as the
 * other entities: each setter adds its bracketed column name to a comma-separated list the first
 * time the value changes, and TemplateDal turns that list into the SET clause of an update.
 * Entities loaded by TemplateDal have the list cleared and Content null, so only later assignments
 * are written back. The constructor sets defaults, both dates to the current time, then empties
 * the list.
 */
using System;

namespace Peltazo.Reports.Entities
{
    [Serializable]
    public class TemplateEntity : ICloneable
    {
        private String modifiedProperties;
        /// <summary>
        ///  实体的修改标记
        /// </summary>
        public String ModifiedProperties
        {
            // Returns the list trimmed and without its final comma, so "[Name]," becomes "[Name]",
            // the form GenerateSQLForUpdate splits on commas.
            get
            {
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
            // Flags the setters raise on the copy are replaced by the source's list, so the copy
            // carries exactly the source's pending changes; Content shares the source's array.
            TemplateEntity result = new TemplateEntity();
            result.ID = this.ID;
            result.TypeID = this.TypeID;
            result.Name = this.Name;
            result.CreateDate = this.CreateDate;
            result.LastModify = this.LastModify;
            result.Status = this.Status;
            result.Deleted = this.Deleted;
            result.Content = this.Content;
            result.modifiedProperties = this.modifiedProperties;
            return result;
        }

        private int iD;
        public int ID
        {
            get { return iD; }
            set
            {
                // Once ID is flagged, an update built from this entity also includes [ID]=@ID in
                // its SET list.
                if (value != iD && this.modifiedProperties.IndexOf("[ID]") < 0)
                {
                    this.modifiedProperties += "[ID],";
                }
                iD = value;
            }
        }
        private int typeID;
        public int TypeID
        {
            get { return typeID; }
            set
            {
                if (value != typeID && this.modifiedProperties.IndexOf("[TypeID]") < 0)
                {
                    this.modifiedProperties += "[TypeID],";
                }
                typeID = value;
            }
        }
        private String name;
        public String Name
        {
            get { return name; }
            set
            {
                // Strings compare by value, so reassigning the same text leaves the flag unset and
                // TemplateBll.TemplateRename then gets false from Update.
                if (value != name && this.modifiedProperties.IndexOf("[Name]") < 0)
                {
                    this.modifiedProperties += "[Name],";
                }
                name = value;
            }
        }
        private DateTime createDate;
        public DateTime CreateDate
        {
            get { return createDate; }
            set
            {
                if (value != createDate && this.modifiedProperties.IndexOf("[CreateDate]") < 0)
                {
                    this.modifiedProperties += "[CreateDate],";
                }
                createDate = value;
            }
        }
        private DateTime lastModify;
        public DateTime LastModify
        {
            get { return lastModify; }
            set
            {
                if (value != lastModify && this.modifiedProperties.IndexOf("[LastModify]") < 0)
                {
                    this.modifiedProperties += "[LastModify],";
                }
                lastModify = value;
            }
        }
        private Byte status;
        public Byte Status
        {
            get { return status; }
            set
            {
                if (value != status && this.modifiedProperties.IndexOf("[Status]") < 0)
                {
                    this.modifiedProperties += "[Status],";
                }
                status = value;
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
                // Byte arrays compare by reference, so a new array with the same bytes still
                // counts as a change.
                if (value != content && this.modifiedProperties.IndexOf("[Content]") < 0)
                {
                    this.modifiedProperties += "[Content],";
                }
                content = value;
            }
        }

        public override string ToString()
        {
            return base.ToString();
        }

        public TemplateEntity()
        {
            // Initialised first because every setter calls IndexOf on the list; cleared again at
            // the end so the defaults, such as the two DateTime.Now assignments, are not flagged.
            this.modifiedProperties = String.Empty;
            this.ID = 0;
            this.TypeID = 0;
            this.Name = null;
            this.CreateDate = System.DateTime.Now;
            this.LastModify = System.DateTime.Now;
            this.Status = 0;
            this.Deleted = false;
            this.Content = null;
            this.modifiedProperties = String.Empty;
        }

    }
}
