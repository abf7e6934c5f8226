namespace AlvatecUart
{
    /// <summary>
    /// One frame of the link. Header[0] is the frame number and Header[1] the signal: 0 no
    /// acknowledge requested, 1 acknowledge requested, 2 this frame is an acknowledge. Data holds
    /// Length bytes: a new frame has room for any frame, a received one holds exactly its bytes.
    /// </summary>
    public class Frame
    {
        public byte[] Header = new byte[2];
        public byte[] Data = new byte[255];
        public byte Length;
    }
}
