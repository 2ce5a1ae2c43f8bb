namespace RtRankingLib.RedBlackTree {

    /// <summary>
    /// A red-black tree whose nodes keep the size of their subtree, for rank queries. Only its
    /// Range (a run of the tree's elements in order, handed to RedBlackTreeWithStatsQueryProvider)
    /// is used.
    /// </summary>
    /// <typeparam name="TElement"></typeparam>
    public class RedBlackTreeWithStats<TElement> {

        /// <summary>
        /// The elements of Tree from rank Start (0 is the first), Count of them.
        /// </summary>
        public class Range {
            public readonly RedBlackTreeWithStats<TElement> Tree;
            public readonly int Start;
            public readonly int Count;

            public Range(RedBlackTreeWithStats<TElement> Tree, int Start, int Count) {
                this.Tree = Tree;
                this.Start = Start;
                this.Count = Count;
            }
        }
    }
}
