/*
 * Carries one named query parameter as a plain holder: a name and value, the value's CLR type, a
 * System.Data DbType, and an optional direction and size. Each property only reads or writes its
 * backing field with no checks, so a null name or value passes through unchanged.
 */
using System;
using System.Data;

namespace Peltazo.Platform.Entities
{
    public class QuerySetHelper
    {
        private string setName;
        private object setValue;
        private Type setType;
        private DbType dType;
        /// <summary>
        /// Nullable, so null stands for a direction that was never set, apart from any real
        /// ParameterDirection value.
        /// </summary>
        private ParameterDirection? pDirection;
        /// <summary>
        /// Likewise nullable: null means no size was given.
        /// </summary>
        private int? size;

        public string SetName
        {
            get
            {
                return setName;
            }
            set
            {
                setName = value;
            }
        }
        public object SetValue
        {
            get
            {
                return setValue;
            }
            set
            {
                setValue = value;
            }
        }
        public Type SetType
        {
            get
            {
                return setType;
            }
            set
            {
                setType = value;
            }
        }
        public DbType DType
        {
            get
            {
                return dType;
            }
            set
            {
                dType = value;
            }
        }
        public ParameterDirection? PDirection
        {
            get
            {
                return pDirection;
            }
            set
            {
                pDirection = value;
            }
        }
        public int? Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }
    }
}
