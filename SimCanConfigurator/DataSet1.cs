using System.Data;

namespace SimCanConfigurator
{
    /// <summary>
    /// The configuration tables of SimCan.xml (CAN, DEVICE, ATTRIBUTE). Form1 fills them by reading
    /// the file or _simcan.xsd, so the class adds nothing to DataSet.
    /// </summary>
    public class DataSet1 : DataSet
    {
    }
}
