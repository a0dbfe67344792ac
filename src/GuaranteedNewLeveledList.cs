/*
 * A leveled list that skips items the saved game already records as found. When that leaves
 * nothing to pick and an empty result is not allowed, it draws from a fallback list instead.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Skeletal Dance Party/Items/Leveled List with guaranteed new item")]
public class GuaranteedNewLeveledList : LeveledList {
    public LeveledList ReplacementWhenFoundAll;

    public override IItem ConcretizeItem(int Level = 0, bool AllowNothing = false) {
        // With AllowNothing set, an empty pick is returned as is. The fallback is called without
        // AllowNothing, so its own default applies.
        IItem result = base.ConcretizeItem(Level, AllowNothing);

        // there is nothing further to be guaranteed
        if (!result && !AllowNothing)
            return ReplacementWhenFoundAll.ConcretizeItem(Level);

        return result;
    }

    protected override bool IsAllowedItem(LeveledListItem item, int MaxLevel, int ClosestMinLevel) {
        bool result = base.IsAllowedItem(item, MaxLevel, ClosestMinLevel);

        // this is already excluded, so no need to do extra calculations
        if (!result)
            return false;

        bool alreadyFound = GamePersistentStateManager.Instance.SavedGame.FoundItems.Contains(item.Item);

        return !alreadyFound;
    }
}
