namespace Peltazo.Platform.Entities
{
    /// <summary>
    ///  配置文件 实体类
    /// </summary>
    public class ConfigEntity : BaseEntity
    {
        /// <summary>
        /// Column name "ID" must match the ID property below, which here is upper case unlike the
        /// other entities.
        /// </summary>
        public override string PrimaryKey
        {
            get
            {
                // Changing this string changes every key lookup built from it for configuration
                // rows.
                return "ID";
            }
        }

        /// <summary>
        ///  编号
        /// </summary>
        public virtual int ID { get; set; }

        /// <summary>
        ///  配置键
        /// </summary>
        public virtual string ConfigKey { get; set; }

        /// <summary>
        ///  配置类型
        /// </summary>
        public virtual string ConfigType { get; set; }
        /// <summary>
        ///  配置值
        /// </summary>
        public virtual string ConfigValue { get; set; }

        /// <summary>
        ///  备注
        /// </summary>
        public virtual string Remarks { get; set; }

        /// <summary>
        ///  用户ID
        /// </summary>
        public virtual int UserID { get; set; }

        /// <summary>
        ///默认值
        /// </summary>
        public virtual string DefaultValue { get; set; }

        /// <summary>
        ///默认值类型 0固定值 1页面取值 2系统参数值 3用户属性值
        /// </summary>
        public virtual int DefaultType { get; set; }
       
        /// <summary>
        ///是否是初始值方式
        /// </summary>
        public virtual bool IsInitialValue { get; set; }

        /// <summary>
        ///是否可见
        /// </summary>
        public virtual bool IsShow { get; set; }

        /// <summary>
        ///提示
        /// </summary>
        public virtual string Prompt { get; set; }

        /// <summary>
        ///是否对应用户属性
        /// </summary>
        public virtual bool IsUser { get; set; }

        /// <summary>
        ///排序
        /// </summary>
        public virtual int OrderID { get; set; }

        /// <summary>
        ///关系ID
        /// </summary>
        public virtual int RelevanceID { get; set; }
        
        /// <summary>
        ///客户ID
        /// </summary>
        public virtual int CustomerID { get; set; }
    }
}
