namespace Iotool {
    using System.Windows.Forms;

    /// <summary>
    /// The grid of IO signals: columns 0 override checkbox, 1 override value, 2 port name, 3 value.
    /// </summary>
    public class CustomDataGridView : DataGridView {
    }
}
