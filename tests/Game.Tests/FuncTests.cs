/*
 * Checks the shared Func instance with no UI steps: rows read from the game's data table, the
 * parsing and angle helpers, the knife-pack table, and lists kept in PlayerPrefs as comma text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FuncTests : PlayTest
{
    [Fact]
    public void DataRowsAreReadFromTheDataFileCountedFromOne()
    {
        // Row numbers start at one, and a cell can hold range text such as 3-4, which is read with
        // Value rather than AsInt.
        Assert.Equal("3-4", Func.instance.NodeCircleData(1)["Heath"].Value);
        Assert.Equal(2, Func.instance.NodeCircleData(9)["Type"].AsInt);
        Assert.Equal(10, Func.instance.NodeBossCircleData(10)["Heath"].AsInt);
        Assert.Equal("", Func.instance.NodeBossCircleData(3)["AngleApple"].Value);
    }

    [Fact]
    public void ConvertStringToIntReadsACommaListAndEmptyText()
    {
        Assert.Equal(new List<int> { 0, 90, 180 }, Func.instance.ConvertStringToInt("0,90,180"));
        Assert.Empty(Func.instance.ConvertStringToInt(""));
    }

    [Fact]
    public void AllAngleKnifeGivesDifferentMultiplesOfThirty()
    {
        List<int> angles = Func.instance.AllAngleKnife(12);
        // AllAngleKnife returns its angles in no fixed order, so they are sorted before being
        // matched against 0, 30, ... 330.
        Assert.Equal(Enumerable.Range(0, 12).Select(i => i * 30), angles.OrderBy(a => a));
        Assert.Equal(3, Func.instance.AllAngleKnife(3).Distinct().Count());
    }

    [Fact]
    public void GetPosiKnifePutsTheAngleOnTheRim()
    {
        Vector3 top = Func.instance.GetPosiKnife(0);
        Vector3 right = Func.instance.GetPosiKnife(90);
        // Angle 0 lies along +z and angle 90 along +x, both at the same distance from the centre.
        Assert.Equal(0f, top.x, 5);
        Assert.Equal(top.z, right.x, 5);
        Assert.True(top.z > 0f);
        Assert.Equal(0f, right.z, 5);
    }

    [Fact]
    public void AllKnifePackShopGivesTheKnivesOfEachPack()
    {
        Assert.Equal(new List<int> { 0 }, Func.instance.AllKnifePackShop(0));
        Assert.Equal(new List<int> { 1, 2 }, Func.instance.AllKnifePackShop(1));
        Assert.Empty(Func.instance.AllKnifePackShop(5));
    }

    [Fact]
    public void ListsAreSavedAsCommaListsAndReadBack()
    {
        Assert.Equal(new List<int> { 0 }, Func.instance.Weapon);
        Assert.Empty(Func.instance.Pack);
        List<int> weapon = Func.instance.Weapon;
        weapon.Add(3);
        // The list from the getter is changed and then assigned back, and it is the assignment
        // that writes 0,3 to PlayerPrefs.
        Func.instance.Weapon = weapon;
        Assert.Equal("0,3", PlayerPrefs.GetString("Weapon"));
        Assert.Equal(new List<int> { 0, 3 }, Func.instance.Weapon);
    }
}
