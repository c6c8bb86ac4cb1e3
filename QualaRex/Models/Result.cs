/*
 * A two-state outcome, with Success at 0 and Error at 1.
 */
namespace QualaRex.Models {
    public enum Result {
        Success,
        Error
    }

}
