using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The knife shop: a button per knife of the data, the info panel of the knife last clicked, and
/// the knife bar kept on the equipped knife.
/// </summary>
public class ShopKnife : MonoBehaviour
{
    public static ShopKnife _instance;
    [SerializeField]
    private BtnKnifeInShop _BtnKnifePrefabs;
    [SerializeField]
    private UIGrid _Grid;
    [SerializeField]
    private UIScrollView _ScrollView;
    [SerializeField]
    private UISprite _SpriteInform;
    [SerializeField]
    private GamePlayCTl _GamePlayCTl;
    private List<BtnKnifeInShop> _AllBtnKnife = new List<BtnKnifeInShop>();
    private BtnKnifeInShop _BtnSelect;

    /// <summary>
    /// Knives of pack 0 come first, then each pack's in turn; pack knives are VIP.
    /// </summary>
    private void Start()
    {
        _instance = this;
        int pack = 0;
        List<int> ids = Func.instance.AllKnifePackShop(pack);
        while (ids.Count > 0)
        {
            foreach (int id in ids)
            {
                BtnKnifeInShop btn = _BtnKnifePrefabs.Spawn(_Grid.transform);
                btn.name = "BtnKnife" + id;
                btn._IsVip = pack != 0;
                btn.SetData(id, this, "Knife" + id, _ScrollView);
                if (id == Func.instance.CurrentWeapon)
                {
                    btn.ShowSpriteSelect(true);
                    _BtnSelect = btn;
                }
                _AllBtnKnife.Add(btn);
            }
            pack++;
            ids = Func.instance.AllKnifePackShop(pack);
        }
        _GamePlayCTl.SetSpriteKnifeBar("Knife" + Func.instance.CurrentWeapon);
    }

    /// <summary>
    /// Shows the knife in the info panel; when it is now the equipped one, the highlight and the
    /// knife bar move to it.
    /// </summary>
    public void ShowInform(string nameSprite, int id, BtnKnifeInShop btn)
    {
        _SpriteInform.spriteName = nameSprite;
        if (id == Func.instance.CurrentWeapon && btn != _BtnSelect)
        {
            _BtnSelect.ShowSpriteSelect(false);
            _BtnSelect = btn;
            _GamePlayCTl.SetSpriteKnifeBar(nameSprite);
        }
    }

    public void UnlockWithID(int id)
    {
        List<int> weapons = Func.instance.Weapon;
        weapons.Add(id);
        Func.instance.Weapon = weapons;
        foreach (BtnKnifeInShop btn in _AllBtnKnife)
        {
            if (btn.ID == id)
            {
                btn.SetUnlock();
            }
        }
    }
}
