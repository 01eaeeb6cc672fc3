namespace Sql2005.Framework
{
    /// <summary>
    /// One page of a selection: Start is the 0-based offset of its first row, Limit its row count.
    /// </summary>
    public class PagerParam
    {
        public int Start { get; set; }
        public int Limit { get; set; }
    }
}
