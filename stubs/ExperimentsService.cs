// Stand-in for the remote experiments service (ExperimentsService): there is nothing remote here; its
// status becomes READY once started.
using UnityEngine;

public class ExperimentsService : MonoBehaviour
{
    public enum STATUS
    {
        WAITING,
        READY
    }

    public static STATUS status;

    void Start()
    {
        status = STATUS.READY;
    }
}
