/*
 * Empty class whose parameterless constructor does no work.
 */
namespace QualaRex.Functions {
    public class CameraView {
        public CameraView()
        {

        }
    }
}
