namespace Peltazo.Platform.Entities
{
    /// <summary>
    /// Powers of two so several rights combine into one integer; Select | Update | Delete = 13.
    /// </summary>
    public enum ActionItemEnum
    {
        Select = 1,//查询
        Add = 2,//添加
        Update = 4,//修改
        Delete = 8//删除
    }
}
