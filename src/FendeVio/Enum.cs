/*
 * Result codes and load-progress states, nested inside a class named Enum.
 */
namespace FendeVio {
    public class Enum {
        public enum Code {
            Default = 0,
            InputFieldEmpty = 1,
            ActionRequestSuccess = 12001,
            CodeRequestSuccess = 12002,
            ActionRequestNotValid = 22001,
            ActionRequestAlreadyDone = 22002,
            CodeRequestNotValid = 22003,
            CodeRequestAlreadyDone = 22004
        }

        public enum LoadState {
            None = 0,
            /// <summary>
            /// Start and finish states alternate, giving each loading phase a pair.
            /// </summary>
            StartInitializeAssetBundleManager = 1,
            FinishInitializeAssetBundleManager = 2,
            StartLoadConfiguration = 3,
            FinishLoadConfiguration = 4
        }
    }
}
