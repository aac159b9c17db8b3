/*
 * Report record that tracks which of its properties have changed since its flags were last
 * cleared. Each setter appends its column name in brackets, such as [Status], to a comma-separated
 * list the first time it receives a value different from the current one, and ModifiedProperties
 * exposes that list for building update statements. The constructor assigns defaults and then
 * empties the list, so a fresh entity starts with no flags.
 */
using System;

namespace Peltazo.Reports.Entities
{
    [Serializable]
    public class ReportEntity : ICloneable
    {
        private String modifiedProperties;
        /// <summary>
        ///  实体的修改标记
        /// </summary>
        public String ModifiedProperties
        {
            // Trims and drops one trailing comma: "[TemplateID],[Content]," reads as
            // "[TemplateID],[Content]"; an empty list reads as empty.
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
            // The setters flag fields on the new object, but the list is then overwritten with the
            // source's, so the copy reports exactly the source's changes; Content is the same
            // array, not a copy.
            ReportEntity result = new ReportEntity();
            result.ID = this.ID;
            result.TemplateID = this.TemplateID;
            result.CreateDate = this.CreateDate;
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
                // The IndexOf check keeps each name in the list at most once, and assigning an
                // equal value adds nothing.
                if (value != iD && this.modifiedProperties.IndexOf("[ID]") < 0)
                {
                    this.modifiedProperties += "[ID],";
                }
                iD = value;
            }
        }
        private int templateID;
        public int TemplateID
        {
            get { return templateID; }
            set
            {
                if (value != templateID && this.modifiedProperties.IndexOf("[TemplateID]") < 0)
                {
                    this.modifiedProperties += "[TemplateID],";
                }
                templateID = value;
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
                // Arrays compare by reference here, so a different array holding identical bytes
                // still sets the flag.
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

        public ReportEntity()
        {
            // The list must be non-null before the setters run, since each calls IndexOf on it; it
            // is emptied again at the end to discard flags the defaults raised, such as
            // [CreateDate] from DateTime.Now.
            this.modifiedProperties = String.Empty;
            this.ID = 0;
            this.TemplateID = 0;
            this.CreateDate = System.DateTime.Now;
            this.Status = 0;
            this.Deleted = false;
            this.Content = null;
            this.modifiedProperties = String.Empty;
        }

    }
}
