// Stand-in for Spring.NET's Spring.Data.NHibernate.Support.HibernateDaoSupport (Spring.NET is not
// served here). Only the members the DALs call; the work is handed to NHibernate.
using System;
using System.Collections;
using NHibernate;
using NHibernate.Engine;
using NHibernate.Event;
using NHibernate.Event.Default;
using NHibernate.Persister.Entity;

namespace Spring.Data.NHibernate.Support
{
    /// <summary>
    /// Gives a DAL the calling thread's session of its factory, opened on first use. Spring left
    /// flushing to its transaction management; here every write is flushed before the call returns.
    /// </summary>
    public class HibernateDaoSupport
    {
        [ThreadStatic]
        private static ISession threadSession;

        private ISessionFactory sessionFactory;

        public ISessionFactory SessionFactory
        {
            get { return sessionFactory; }
            set
            {
                sessionFactory = value;
                // The DALs merge through Session directly, so the flush follows every merge.
                var listeners = ((global::NHibernate.Impl.SessionFactoryImpl)value).EventListeners;
                if (!(listeners.MergeEventListeners[0] is FlushingMergeListener))
                    listeners.MergeEventListeners = new IMergeEventListener[] { new FlushingMergeListener() };
            }
        }

        public ISession Session
        {
            get
            {
                if (threadSession == null || !threadSession.IsOpen || threadSession.SessionFactory != sessionFactory)
                    threadSession = sessionFactory.OpenSession();
                return threadSession;
            }
        }

        public HibernateTemplate HibernateTemplate
        {
            get { return new HibernateTemplate(Session); }
        }

        private class FlushingMergeListener : DefaultMergeEventListener
        {
            public override void OnMerge(MergeEvent @event)
            {
                base.OnMerge(@event);
                ((ISession)@event.Session).Flush();
            }
        }
    }

    /// <summary>
    /// The template's calls on one session; each write is flushed at once.
    /// </summary>
    public class HibernateTemplate
    {
        private readonly ISession session;

        public HibernateTemplate(ISession session)
        {
            this.session = session;
        }

        public IList LoadAll(Type entityType)
        {
            return session.CreateCriteria(entityType).List();
        }

        public object Get(Type entityType, object id)
        {
            return session.Get(entityType, id);
        }

        public object Save(object entity)
        {
            object id = session.Save(entity);
            session.Flush();
            return id;
        }

        public void Update(object entity)
        {
            EvictOtherCopy(entity);
            session.Update(entity);
            session.Flush();
        }

        public void Delete(object entity)
        {
            session.Delete(entity);
            session.Flush();
        }

        /// <summary>
        /// The call may already have loaded another instance with the entity's key, as
        /// ConfigBll.Add_Update does; the instance handed in takes its place.
        /// </summary>
        private void EvictOtherCopy(object entity)
        {
            ISessionImplementor implementor = session.GetSessionImplementation();
            IEntityPersister persister = implementor.GetEntityPersister(null, entity);
            object id = persister.GetIdentifier(entity);
            object held = id == null ? null : implementor.PersistenceContext.GetEntity(implementor.GenerateEntityKey(id, persister));
            if (held != null && held != entity)
                session.Evict(held);
        }
    }
}
