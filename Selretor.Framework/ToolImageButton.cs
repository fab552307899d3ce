/*
 * Windows Forms button subclass that adds no members or behavior.
 */
namespace Selretor.Framework
{
	/// <summary>
	/// 工具栏Button组件
	/// </summary>
	public class ToolImageButton : System.Windows.Forms.Button
	{
		public ToolImageButton()
		{
		}
	}
}
