    public enum eDataLoadMode
    {
        /// <summary>
        /// MultiThread is 0, so it is the load mode when nothing is set.
        /// </summary>
        MultiThread = 0,
        Coroutine,         // Main Thread
    }
