/*
 * A knife-pack purchase button. Click maps ID 1 to 4 to a store product id and asks the bridge to
 * buy it. The purchase callback unlocks every knife in the pack through ShopKnife and records the
 * pack as owned. The first child is hidden once the pack is owned, both at Start and after a
 * purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using LormeTix.Bridge;
public class BtnPack : MonoBehaviour
{
    public int ID;

    private void Start()
    {
        if (Func.instance.Pack.Contains(ID))
        {
             transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    public void Click()
    {
        UnityStringEvent myCallback = new UnityStringEvent();
        // The result string is ignored, so any invocation of the callback unlocks the pack.
        myCallback.AddListener((result) =>
        {
            Unlock();
        });
        // Any ID outside 1 to 4 keeps "default" as the product id.
        string productId = "default";
        switch (ID)
        {
            case 1:
                productId = "knife_pack_1_099";
                break;
            case 2:
                productId = "knife_pack_2_199";
                break;
            case 3:
                productId = "knife_pack_3_299";
                break;
            case 4:
                productId = "knife_pack_4_499";
                break;
            default:
                break;
        }
            BridgeController.instance.PurchaseProduct(productId, myCallback);
    }

    private void Unlock()
    {
        List<int> knifeIds = Func.instance.AllKnifePackShop(ID);
        foreach(int id in knifeIds)
        {
            ShopKnife._instance.UnlockWithID(id);
        }

        // The list is read, extended and assigned back, so the Pack setter receives the updated
        // list.
        List<int> packs = Func.instance.Pack;
        packs.Add(ID);
        Func.instance.Pack = packs;
        transform.GetChild(0).gameObject.SetActive(false);
    }
}
