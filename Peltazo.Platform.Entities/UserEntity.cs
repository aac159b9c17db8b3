using System.Collections;
using System.Collections.Generic;
using System;

namespace Peltazo.Platform.Entities
{
    /// <summary>
    /// The role, group and system lists are virtual so they can be loaded lazily; each may be null
    /// until loaded.
    /// </summary>
    [Serializable]
    public class UserEntity : BaseEntity
    {
        
        /// <summary>
        /// Column name "ID"; the numeric value is in Id.
        /// </summary>
        public override string PrimaryKey
        {
            get
            {
                return "ID";
            }
        }


        /// <summary>
        /// 用户id
        /// </summary>
        public virtual int Id { get; set; }

        /// <summary>
        /// 登录帐号
        /// </summary>
        public virtual string LoginAccount { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public virtual string Password { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public virtual int Sex { get; set; }

        /// <summary>
        /// 身份证号
        /// </summary>
        public virtual string IDNo { get; set; }

        /// <summary>
        /// Email
        /// </summary>
        public virtual string Email { get; set; }

        /// <summary>
        /// 组织
        /// </summary>
        public virtual int Districtid { get; set; }

        /// <summary>
        /// 部门
        /// </summary>
        public virtual int Departmentid { get; set; }

        /// <summary>
        /// 是否锁屏
        /// </summary>
        public virtual bool IsLocked { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public virtual int Sort { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public virtual string Remark { get; set; }

        /// <summary>
        /// 启用状态
        /// <p>0:关闭1:启用</p>
        /// </summary>
        public virtual bool ActiveIndicator { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public virtual int Version { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public virtual string ModifiedBy { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public virtual DateTime ModifiedDate { get; set; }

        /// <summary>
        /// 角色
        /// </summary>
        public virtual IList<RoleEntity> Roles { get; set; }

        /// <summary>
        /// 用户组
        /// </summary>
        public virtual IList<UserGroupEntity> UserGroups { get; set; }

        /// <summary>
        /// 系统
        /// </summary>
        public virtual IList<SystemSettingEntity> SystemCodes { get; set; }

        /// <summary>
        /// 是否是系统管理员
        /// </summary>
        public virtual bool IsSystem { get; set; }

        /// <summary>
        /// 签名
        /// </summary>
        public virtual string Ssignature { get; set; }

        /// <summary>
        /// 签名图片
        /// </summary>
        public virtual byte[] Signature { get; set; }

        /// <summary>
        /// 是否看到所有的代办工作
        /// <p>0:只有自己1:所有人</p>
        /// </summary>
        public virtual int IsAllDesk { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public virtual string Phone { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public virtual string Address { get; set; }

        /// <summary>
        /// 消息类型
        ///0 推送给全部
        ///1 推送给在线
        /// </summary>
        public virtual string MessageType { get; set; }

        /// <summary>
        /// 个人信息,图片。
        /// </summary>
        public virtual string ProfilePic { get; set; }
    }
}
