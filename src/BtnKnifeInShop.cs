/*
 * One knife entry in the shop list. SetData links the entry to its ShopKnife and scroll view,
 * stores a base sprite name, and treats the knife as locked unless Func.instance.Weapon holds its
 * id. A locked entry shows the base name plus "Lock" and, when it is VIP, a VIP label. Click makes
 * an unlocked knife the current weapon and then forwards to ShopKnife.ShowInform in every case.
 * SetUnlock and Setlock switch the state later without checking Weapon again.
 */
using System.Collections.Generic;
using UnityEngine;

public class BtnKnifeInShop : MonoBehaviour
{
    public int ID;
    [SerializeField]
    private UISprite _SpriteSelect;
    [SerializeField]
    private UISprite _SpriteKnife;
    [SerializeField]
    private UIDragScrollView _dragScrollView;
    private ShopKnife _shopKnife;
    [SerializeField]
    private List<Material> _Material;
    [SerializeField]
    private UILabel _TxtVip;
    [HideInInspector]
    public bool _IsVip;
    private string _stringSpriteLock;
    private string _stringSpriteUnlock;
    private bool _Lock = true;
    private string _NameSprite;
    /// <summary>
    /// Returns the second material while locked and the first otherwise, so the list needs at least
    /// two entries.
    /// </summary>
    public Material _Mate
    {
        get
        {
            if (_Lock)
            {
                return _Material[1];
            }
            else
            {
                return _Material[0];
            }
        }
    }

    public void SetData(int id, ShopKnife shopKnife, string nameSprite, UIScrollView uIScrollView)
    {
        ID = id;
        _shopKnife = shopKnife;
        _Lock = !Func.instance.Weapon.Contains(id);
        _NameSprite = nameSprite;
        if (_Lock)
        {
            _SpriteKnife.spriteName = _NameSprite + "Lock";
        }
        else
        {
            _SpriteKnife.spriteName = _NameSprite;
        }
        _SpriteKnife.MakePixelPerfect();
        // Setting the scale after MakePixelPerfect shows the knife at half its native pixel size.
        _SpriteKnife.transform.localScale = Vector3.one / 2;
        _dragScrollView.scrollView = uIScrollView;
        // _IsVip must be set before SetData is called, because it is read here; SetData only turns
        // the label on, never off.
        if(_IsVip && !Func.instance.Weapon.Contains(ID))
        {
            _TxtVip.gameObject.SetActive(true);
        }
    }

    public void Click()
    {
        if (!_Lock)
        {
            Func.instance.CurrentWeapon = ID;
            ShowSpriteSelect(true);
        }
        // Also called for locked knives, and then the sprite name passed ends in "Lock".
        _shopKnife.ShowInform(_SpriteKnife.spriteName, ID, this);
    }

    public void ShowSpriteSelect(bool active)
    {
        _SpriteSelect.gameObject.SetActive(active);
    }

    public void SetUnlock()
    {
        _SpriteKnife.spriteName = _NameSprite;
        _Lock = false;
        if (_IsVip)
        {
            _TxtVip.gameObject.SetActive(false);
        }
    }

    public void Setlock()
    {
        _SpriteKnife.spriteName = _NameSprite + "Lock";
        _Lock = true;
        if (_IsVip)
        {
            _TxtVip.gameObject.SetActive(true);
        }
    }
}
