/*
 * Business rules for report types and their templates, all routed through the shared TypeDal and
 * TemplateDal instances. A type holds base content and preview data; templates of that type carry
 * their own content, and the default one is marked by Status 1. Default content falls back from
 * the default template to the type's own content, and new templates are seeded from that default.
 * Renames and default switching load an entity, change a field so the entity's change flags pick
 * it up, then write only the flagged columns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Peltazo.Reports.Entities;
using Peltazo.Reports.DAL;

namespace Peltazo.Reports.Core
{
    public class TemplateBll
    {
        #region Singleton
        private static TemplateBll bll = new TemplateBll();

        private TemplateBll()
        {
        }

        public static TemplateBll Instance
        {
            get { return bll; }
        }
        #endregion

        #region 模板管理

        public List<TypeEntity> GetAllTypes()
        {
            return TypeDal.Instance.GetEntities(" where [Deleted] = 0 ");
		}

        /// <summary>
        /// 获取model声明下的所有模板
        /// </summary>
        public List<TemplateEntity> GetTemplates(Int32 typeID)
        {
            // Logically deleted templates are left out; the filter text is appended after SELECT *
            // by TemplateDal.GetEntities.
            return TemplateDal.Instance.GetEntities(" where [Deleted] = 0 AND [TypeID] = " + typeID);
        }


        /// <summary>
        /// 逻辑删除模板
        /// </summary>
        public bool LogicDeleteTemplate(Int32 templateID)
        {
            return TemplateDal.Instance.LogicDelete(templateID);
        }

        /// <summary>
        /// 创建新的模板
        /// </summary>
        public TemplateEntity CreateTemplate(Int32 typeID)
        {
            TemplateEntity template = new TemplateEntity();
            template.TypeID = typeID;
            template.Name = "新建模板";
            // The TypeID, Name and Content assignments above flag those fields on the new entity;
            // Insert writes every column regardless.
            template.Content = StreamToBytes(this.GetDefaultTemplateContent(typeID));

            if (TemplateDal.Instance.Insert(ref template))
            {
                return template;
            }
            else
            {
                return null;
            }
        }

        public TemplateEntity GetDefaultTemplate(Int32 typeID)
        {
            // If several rows match, the first one the reader returns wins; null means no template
            // of the type has Status 1.
            List<TemplateEntity> templates = TemplateDal.Instance.GetEntities(" WHERE [Status] = 1 AND [TypeID] = " + typeID);
            if (templates.Count > 0)
            {
                return templates[0];
            }
            else
            {
                return null;
            }
        }

        public System.IO.Stream GetDefaultTemplateContent(Int32 typeID)
        {
            return new MemoryStream(GetDefaultTemplateContentBytes(typeID));
        }

        public Byte[] GetDefaultTemplateContentBytes(Int32 typeID)
        {
            TemplateEntity defaultTemplate = GetDefaultTemplate(typeID);
            if (defaultTemplate == null)
            {
                return GetTypeContentBytes(typeID);
            }
            else
            {
                return GetTemplateContentBytes(defaultTemplate.ID);
            }
        }


        /// <summary>
        /// 更改模版名称
        /// </summary>
        public bool TemplateRename(Int32 templateID, String newTemplateName)
        {
            TemplateEntity template = TemplateDal.Instance.GetEntity(templateID);
            // templateID must exist, since GetEntity returns null otherwise and this assignment
            // throws. An unchanged name sets no flag, so Update builds no SQL and returns false.
            template.Name = newTemplateName;
            return TemplateDal.Instance.Update(template);
        }

        public bool TypeRename(Int32 typeID, String newTypeName)
        {
            TypeEntity type = TypeDal.Instance.GetEntity(typeID);
            type.Name = newTypeName;
            return TypeDal.Instance.Update(type);
        }

        /// <summary>
        /// 设置选中的模板为默认模板
        /// </summary>
        public bool SetDefault(int templateID)
        {
            TemplateEntity template = TemplateDal.Instance.GetEntity(templateID);
            // Assigning 1 then 0 guarantees the Status flag is set whatever the loaded value was
            // (a loaded 0 is flagged by the first assignment, a loaded 1 by the second), so
            // BatchUpdate emits SET [Status]=@Status with 0 for every template of the type.
            template.Status = 1;
            template.Status = 0;
            TemplateDal.Instance.BatchUpdate(template, " where TypeID = " + template.TypeID);

            // Status is already flagged, so this Update writes 1 to this one row by ID, as a
            // separate statement from the reset above.
            template.Status = 1;
            return TemplateDal.Instance.Update(template);
        }

        public System.IO.Stream GetTypeContent(int typeID)
        {
            return new MemoryStream(GetTypeContentBytes(typeID));
        }

        public byte[] GetTypeContentBytes(int typeID)
        {
            return TypeDal.Instance.GetContent(typeID);
        }

        public byte[] GetPreviewData(int typeID)
        {
            return TypeDal.Instance.GetPreviewData(typeID);
        }

        public System.IO.Stream GetTemplateContent(int templateID)
        {
            return new MemoryStream(GetTemplateContentBytes(templateID));
        }

        public byte[] GetTemplateContentBytes(int templateID)
        {
            return TemplateDal.Instance.GetContent(templateID);
        }

        public bool UpdataType(TypeEntity type)
        {
            return TypeDal.Instance.Update(type);
        }

        public bool UpdataTemplate(TemplateEntity template)
        {
            return TemplateDal.Instance.Update(template);
        }

        public TypeEntity GetType(int typeID)
        {
            return TypeDal.Instance.GetEntity(typeID);
        }
        public TemplateEntity GetTemplate(int templateID)
        {
            return TemplateDal.Instance.GetEntity(templateID);
        }

        public static byte[] StreamToBytes(System.IO.Stream stream)
        {
            // Allocates a buffer of stream.Length bytes and fills it with one Read from the
            // current position; a null stream yields null, which the Create methods pass on as
            // null content.
            if (stream == null)
                return null;

            long length = stream.Length;

            byte[] bytes = new byte[length];

            stream.Read(bytes, 0, (Int32)length);

            return bytes;
        }

        #endregion
    }
}
