/*
 * Decodes a combined permission value whose lowest four bits grant select, add, update and delete;
 * IsCheck picks which bit to test from an ActionItemEnum value.
 */
using Peltazo.Platform.Entities;

namespace Peltazo.Platform.BLL
{
    public static class SystemIsActionItem
    {
        /// <summary>
        /// 是否查看
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool IsSelect(int key)
        {
            // For a non-negative key this is the lowest bit. Example: 13 (binary 1101) gives 1, so
            // select is granted; add checks 13 % 8 % 4 / 2 = 0, update 13 % 8 / 4 = 1, and delete
            // 13 / 8 = 1.
            return key % 8 % 4 % 2 == 1;
        }
        /// <summary>
        /// 是否新增
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool IsAdd(int key)
        {
            return key % 8 % 4 / 2 == 1;
        }
        /// <summary>
        /// 是否修改
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool IsUpdate(int key)
        {
            return key % 8 / 4 == 1;
        }
        /// <summary>
        /// 是否删除
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool IsDelete(int key)
        {
            // Only values 8 to 15 give true here, since key / 8 must equal exactly 1.
            return key / 8 == 1;
        }

        public static bool IsCheck(int key, int countKey)
        {
            bool rs = false;
            switch (key)
            {
                case (int)ActionItemEnum.Select: rs = IsSelect(countKey); break;
                case (int)ActionItemEnum.Add: rs = IsAdd(countKey); break;
                case (int)ActionItemEnum.Update: rs = IsUpdate(countKey); break;
                case (int)ActionItemEnum.Delete: rs = IsDelete(countKey); break;
            }
            return rs;
        }
    }
}
