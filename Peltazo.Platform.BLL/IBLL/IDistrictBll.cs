/*
 * Adds int-keyed DistrictEntity tree calls to IBaseBll. GetNewCode returns a code and also hands
 * back Sort by ref.
 */
using System.Collections;
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IBLL
{
    public interface IDistrictBll : IBaseBll<DistrictEntity, int>
    {
        IList GetDistrictByParentID(int pid);

        IList GetSubDistrictByID(int id);

        IList GetAllSubDistrictByID(int id);

        bool IsParentAdd(int id);

        bool IsAdd(string code);

        bool IsAdd(string code, int id);

        string GetNewCode(int parentID, ref int Sort);
    }
}
