// Stand-in for the remote experiments service (ExperimentsService): there is nothing remote here. Once
// started, it sets the experiments' values from experiments.json in the server stand-in's folder (with no
// file they keep their first values), then its status becomes READY.
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class ExperimentsService : MonoBehaviour
{
    public enum STATUS
    {
        WAITING,
        READY
    }

    public static STATUS status;

    // The experiments' values; a value missing from the file keeps its first value.
    class Experiments
    {
        public StateVictory.DIALOG_ADVERT popup_dialog_noadvert = StateVictory.popup_dialog_noadvert;
        public int price = IAPInterface.price;
    }

    void Start()
    {
        string path = Path.Combine(GoogleCloudInterface.Folder, "experiments.json");
        if (File.Exists(path))
        {
            Experiments experiments = JsonConvert.DeserializeObject<Experiments>(File.ReadAllText(path));
            StateVictory.popup_dialog_noadvert = experiments.popup_dialog_noadvert;
            IAPInterface.price = experiments.price;
        }
        status = STATUS.READY;
    }
}
