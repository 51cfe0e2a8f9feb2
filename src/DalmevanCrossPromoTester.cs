/*
 * Test screen for the cross-promo feature. One button toggles the promo through DalmevanSauce, one
 * text shows the requested state, and another shows the promoted game's name once the show
 * callback delivers it. Awake registers a purchase delegate, and DeleteCache wipes a cache folder
 * on disk.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Dalmevan.Sauce.Internal;
using Dalmevan.Sauce.Internal.CrossPromo;
using Dalmevan.Sauce.Internal.CrossPromo.Models;
using Dalmevan.Sauce.Internal.Ads;

public class DalmevanCrossPromoTester : MonoBehaviour
{
    /// <summary>
    /// Mirrors the last request made, not what the SDK reports, and decides which way the next
    /// toggle goes.
    /// </summary>
    private bool _crossPromoShown = false;

    [SerializeField]
    private Text _status;

    [SerializeField]
    private Text _gameName;

    public GameObject DefaultCrossPromo;
    public GameObject SquareCrossPromo;

    private void Start()
    {
        _status.text = "Hidden";

        DefaultCrossPromo.SetActive(true);
    }

    private void Awake()
    {
        DalmevanSauce.RegisterPurchaseDelegate(new TestPurchaseDelegate());
    }

    public void ToggleCrossPromo()
    {
        if (_crossPromoShown)
        {
            HideCrossPromo();
        }
        else
        {
            ShowCrossPromo();
        }
    }

    public void DeleteCache()
    {
        // Deletes the DalmevanAds folder under Unity's temporary cache path recursively, and does
        // nothing when the folder doesn't exist.
        string cacheDir = Application.temporaryCachePath + "/DalmevanAds";

        if (Directory.Exists(cacheDir))
        {
            Directory.Delete(cacheDir, true);
        }
    }

    private void ShowCrossPromo()
    {
        // This is set before the SDK call, so "Shown" reflects the request. Only OnCrossPromoShown
        // fills in the game name, and a failure clears the name but leaves this status.
        _status.text = "Shown";
        _crossPromoShown = true;

        DalmevanSauce.ShowCrossPromo(OnCrossPromoShown, OnCrossPromoFailed);
    }

    private void HideCrossPromo()
    {
        _status.text = "Hidden";
        _gameName.text = string.Empty;

        _crossPromoShown = false;

        DalmevanSauce.HideCrossPromo();
    }

    private void OnCrossPromoShown(AssetModel model)
    {
        _gameName.text = model.game.name;
    }

    private void OnCrossPromoFailed()
    {
        Debug.Log("Failed!");
        _gameName.text = string.Empty;
    }
}
