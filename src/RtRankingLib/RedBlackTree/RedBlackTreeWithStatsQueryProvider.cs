namespace RtRankingLib.RedBlackTree {

    /// <summary>
    /// Holds a range of a red-black tree with stats.
    /// </summary>
    /// <typeparam name="TQElement"></typeparam>
    public class RedBlackTreeWithStatsQueryProvider<TQElement> {
        
        RedBlackTreeWithStats<TQElement>.Range Range;

        /// <summary>
        /// Stores the given range as passed, without checking it.
        /// </summary>
        public RedBlackTreeWithStatsQueryProvider(RedBlackTreeWithStats<TQElement>.Range Range) {
            this.Range = Range;
        }

    }

}
