using System.ComponentModel;
using System.Drawing.Design;

namespace EvvaVo
{
    /// <summary>
    /// Редактор, который не даёт редактировать значение в PropertyGrid (нет кнопки редактора).
    /// </summary>
    public class NoEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.None;
        }
    }
}
