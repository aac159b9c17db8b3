/*
 * Adds int-keyed GeneralCategorieEntity calls to IBaseBll, most of them looked up by a code
 * string. TreeGeneralCategories returns a DataTable and takes an isSub flag.
 */
using System.Collections;
using System.Data;
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.IBLL
{
    public interface IGeneralCategorieBll : IBaseBll<GeneralCategorieEntity, int>
    {
        bool IsParentAdd(int id);

        IList GetGeneralCategorieByPid(int pid);

        bool IsAdd(string code);

        bool IsAdd(string code, int id);

        IList GetGeneralCategorieByCode(string code);

        IList GetAllGeneralCategorieByCode(string code);

        int GetCategorieByCode(string code);

        int GetCeneralIdByCode(string code);

        DataTable TreeGeneralCategories(string code, bool isSub);
    }
}
