/// <summary>
/// 加载表格名
/// </summary>
public enum DATAIMPORT
{
	/// <summary>
	/// Implicit values 0 and 1 follow declaration order.
	/// </summary>
	ReactFormulaTable,	// 配方反应表
	ItemsTable,			// 物品信息表
}
