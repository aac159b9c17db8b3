// Stand-in for Ext.NET's Ext.Net.ChangeRecords<T> (Ext.NET is not served here): the change set a
// grid hands back, with only the lists the Blls read.
using System.Collections.Generic;

namespace Ext.Net
{
    public class ChangeRecords<T>
    {
        public List<T> Created { get; set; } = new List<T>();

        public List<T> Updated { get; set; } = new List<T>();

        public List<T> Deleted { get; set; } = new List<T>();
    }
}
