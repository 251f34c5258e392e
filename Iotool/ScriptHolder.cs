namespace Iotool {
    /// <summary>
    /// One script row as a script thread runs it: the port handle and size, the override value, and
    /// the start offset and hold time in units of 100 ms.
    /// </summary>
    public class ScriptHolder {
        public int Handle { get; set; }
        public int Offset { get; set; }
        public int Time { get; set; }
        public int Value { get; set; }
        public int Size { get; set; }
    }
}
