namespace Peltazo.Platform.Entities
{
    /// <summary>
    /// Values of ActionItemEntity.Type; 0 is ActionItem, so an unset Type reads as an action.
    /// </summary>
    public enum SysfunEnum
    {
        /// <summary>
        /// 行为
        /// </summary>
        ActionItem = 0,

        /// <summary>
        /// 菜单项目
        /// </summary>
        MenuItem = 1,

        /// <summary>
        /// 功能项目
        /// </summary>
        SysfunItem = 2
    }
}
