/*
 * Builds each Bll on first request and returns it wrapped in a remoting proxy typed as its
 * interface. A property getter forces its Lazy, and the Lazy runs the factory that Create made.
 * That factory makes the Bll and its Dal, gives the Dal the one shared session factory and sets
 * the Dal as the Bll's BaseDal. Every call on the proxy goes through UnitOfWork.Invoke. The call
 * depth it checks is counted per thread and shared by all Bll proxies, so a Bll that calls another
 * Bll through BllFactory runs inside the outer call's unit of work.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using NHibernate;
using NHibernate.Cfg;
using Peltazo.Platform.BLL;
using Peltazo.Platform.DAL;
using Peltazo.Platform.IDAL;

namespace Peltazo.Platform.IBLL
{
    /// <summary>
    /// Hands out each Bll, created once with its Dal on the session factory built from the host's
    /// hibernate-configuration and the DAL's mappings. Each outermost call on a Bll handed out here
    /// is one unit of work.
    /// </summary>
    public static class BllFactory
    {
        /// <summary>
        /// Built once, under Lazy's default thread-safe mode, and shared by every Bll and thread.
        /// Configure() reads the hibernate-configuration section, and AddAssembly adds the mappings
        /// embedded in BaseDal's assembly. If the build throws, the exception is cached and thrown
        /// again on every later access.
        /// </summary>
        private static readonly Lazy<ISessionFactory> sessionFactory = new Lazy<ISessionFactory>(
            () => new Configuration().Configure().AddAssembly(typeof(BaseDal<,>).Assembly).BuildSessionFactory());

        public static ISessionFactory SessionFactory
        {
            get { return sessionFactory.Value; }
        }

        private static Lazy<I> Create<I, T, K>(Func<BaseBll<T, K>> bll, Func<BaseDal<T, K>> dal)
        {
            return new Lazy<I>(() =>
            {
                BaseBll<T, K> result = bll();
                BaseDal<T, K> baseDal = dal();
                // Read inside the Lazy factory, so the session factory is built when the first Bll
                // is requested, not when the type loads.
                baseDal.SessionFactory = SessionFactory;
                result.BaseDal = (IBaseDal<T, K>)baseDal;
                // The caller gets the proxy, not the Bll, so only I's members pass through
                // UnitOfWork. Calls a Bll makes on itself go straight to the object. Calls made on
                // BLL.ReportBll.Instance outside this factory also skip UnitOfWork.
                return (I)new UnitOfWork(typeof(I), result, baseDal).GetTransparentProxy();
            });
        }

        /// <summary>
        /// Needs no initializer, since it is 0 on each thread. It counts the proxied calls in
        /// progress on the thread across all Bll proxies, not per Bll.
        /// </summary>
        [ThreadStatic]
        private static int callDepth;

        /// <summary>
        /// Starts each outermost call on the thread's session cleared, not flushed, of what earlier
        /// calls left in it; calls nested in it share its session, which stays open after it.
        /// </summary>
        private class UnitOfWork : RealProxy
        {
            private readonly object bll;
            private readonly Spring.Data.NHibernate.Support.HibernateDaoSupport dal;

            public UnitOfWork(Type type, object bll, Spring.Data.NHibernate.Support.HibernateDaoSupport dal)
                : base(type)
            {
                this.bll = bll;
                this.dal = dal;
            }

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                object[] args = call.Args;
                try
                {
                    // The post-increment lets only the outermost call see 0 and clear the session.
                    // Clearing evicts what the session holds and drops changes not yet flushed, so
                    // entities from earlier calls come back detached. The increment is inside try,
                    // so finally undoes it even if Clear throws. Example: UserBll.SaveAll starts
                    // at depth 0, clears, and raises the depth to 1; a RoleBll call inside it sees
                    // 1, skips Clear, and returns the depth to 1.
                    if (callDepth++ == 0)
                        dal.Session.Clear();
                    // MethodBase.Invoke writes ref and out results back into args, and
                    // ReturnMessage sends them back with the result. This is how FindAll's out
                    // count or GetNewCode's ref Sort reach the caller.
                    object result = call.MethodBase.Invoke(bll, args);
                    return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
                }
                catch (TargetInvocationException e)
                {
                    // Reflection wraps whatever the Bll throws; returning the inner exception
                    // makes the proxy throw the Bll's own exception to the caller.
                    return new ReturnMessage(e.InnerException, call);
                }
                finally
                {
                    callDepth--;
                }
            }
        }

        private static readonly Lazy<IActionItemBll> actionItemBll = Create<IActionItemBll, Entities.ActionItemEntity, int>(() => new BLL.ActionItemBll(), () => new ActionItemDal());
        private static readonly Lazy<IConfigBll> configBll = Create<IConfigBll, Entities.ConfigEntity, int>(() => new BLL.ConfigBll(), () => new ConfigDal());
        private static readonly Lazy<IDepartmentBll> departmentBll = Create<IDepartmentBll, Entities.DepartmentEntity, int>(() => new BLL.DepartmentBll(), () => new DepartmentDal());
        private static readonly Lazy<IDistrictBll> districtBll = Create<IDistrictBll, Entities.DistrictEntity, int>(() => new BLL.DistrictBll(), () => new DistrictDal());
        private static readonly Lazy<IGeneralCategorieBll> generalCategorieBll = Create<IGeneralCategorieBll, Entities.GeneralCategorieEntity, int>(() => new BLL.GeneralCategorieBll(), () => new GeneralCategorieDal());
        private static readonly Lazy<ILanguageBll> languageBll = Create<ILanguageBll, Entities.LanguageEntity, string>(() => new BLL.LanguageBll(), () => new LanguageDal());
        private static readonly Lazy<IReportBll> reportBll = Create<IReportBll, Entities.ReportEntity, int>(() => BLL.ReportBll.Instance, () => new ReportDal());
        private static readonly Lazy<IRoleActionItemBll> roleActionItemBll = Create<IRoleActionItemBll, Entities.RoleActionItemEntity, int>(() => new BLL.RoleActionItemBll(), () => new RoleActionItemDal());
        private static readonly Lazy<IRoleBll> roleBll = Create<IRoleBll, Entities.RoleEntity, int>(() => new BLL.RoleBll(), () => new RoleDal());
        private static readonly Lazy<IStatusBll> statusBll = Create<IStatusBll, Entities.StatusEntity, int>(() => new BLL.StatusBll(), () => new StatusDal());
        private static readonly Lazy<ISystemLogBll> systemLogBll = Create<ISystemLogBll, Entities.SystemLogEntity, string>(() => new BLL.SystemLogBll(), () => new SystemLogDal());
        private static readonly Lazy<ISystemSettingBll> systemSettingBll = Create<ISystemSettingBll, Entities.SystemSettingEntity, string>(() => new BLL.SystemSettingBll(), () => new SystemSettingDal());
        private static readonly Lazy<ITemplateBll> templateBll = Create<ITemplateBll, Entities.TemplateEntity, int>(() => new BLL.TemplateBll(), () => new TemplateDal());
        private static readonly Lazy<IUserBll> userBll = Create<IUserBll, Entities.UserEntity, int>(() => new BLL.UserBll(), () => new UserDal());
        private static readonly Lazy<IUserGroupBll> userGroupBll = Create<IUserGroupBll, Entities.UserGroupEntity, int>(() => new BLL.UserGroupBll(), () => new UserGroupDal());

        /// <summary>
        /// Each getter returns the same proxy for the life of the process, so one Bll instance
        /// serves all threads at once.
        /// </summary>
        public static IActionItemBll ActionItemBll { get { return actionItemBll.Value; } }
        public static IConfigBll ConfigBll { get { return configBll.Value; } }
        public static IDepartmentBll DepartmentBll { get { return departmentBll.Value; } }
        public static IDistrictBll DistrictBll { get { return districtBll.Value; } }
        public static IGeneralCategorieBll GeneralCategorieBll { get { return generalCategorieBll.Value; } }
        public static ILanguageBll LanguageBll { get { return languageBll.Value; } }
        public static IReportBll ReportBll { get { return reportBll.Value; } }
        public static IRoleActionItemBll RoleActionItemBll { get { return roleActionItemBll.Value; } }
        public static IRoleBll RoleBll { get { return roleBll.Value; } }
        public static IStatusBll StatusBll { get { return statusBll.Value; } }
        public static ISystemLogBll SystemLogBll { get { return systemLogBll.Value; } }
        public static ISystemSettingBll SystemSettingBll { get { return systemSettingBll.Value; } }
        public static ITemplateBll TemplateBll { get { return templateBll.Value; } }
        public static IUserBll UserBll { get { return userBll.Value; } }
        public static IUserGroupBll UserGroupBll { get { return userGroupBll.Value; } }
    }
}
