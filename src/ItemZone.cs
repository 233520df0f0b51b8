/*
 * Defines one zone of the course and builds its own item list from the global terrain items,
 * altered by per-zone modifications. SetUpZone must run before zoneItems is read, because the list
 * is rebuilt from ItemManager's terrainItems on each call.
 */
using UnityEngine;

[System.Serializable]
public class ItemZone
{
    public string name;
    public MinRangeFloat zoneLength;
    public Item[] zoneItems;

    public ItemModifier[] modifications;

    [System.Serializable]
    public class ItemModifier
    {
        public string name;
        public Item.Selector itemToModify;
        public Mode mode;
        public Item newItem;

        public enum Mode {
            Enable, Disable, Replace
        };
    }

    public void SetUpZone ()
    {
        // zoneItems is parallel to terrainItems: entry i is what the zone uses in place of terrain
        // item i.
        zoneItems = new Item[ItemManager.Instance.terrainItems.Length];

        //generate zone items
        for (int i = 0; i < ItemManager.Instance.terrainItems.Length; i++)
        {
            var zoneItem = new Item();
            var overriden = false;

            // All modifications are checked, so when several target the same index the last one in
            // the array decides the entry.
            for (int a = 0; a < modifications.Length; a++)
            {
                if (modifications[a].itemToModify.index == i) {
                    overriden = true;

                    if (modifications[a].mode == ItemModifier.Mode.Enable)
                    {
                        zoneItem = ItemManager.Instance.terrainItems[i].Clone();
                        zoneItem.autoSpawn = true;
                    }

                    if (modifications[a].mode == ItemModifier.Mode.Disable)
                    {
                        zoneItem = ItemManager.Instance.terrainItems[i].Clone();
                        zoneItem.autoSpawn = false;
                    }

                    if (modifications[a].mode == ItemModifier.Mode.Replace)
                    {
                        zoneItem = modifications[a].newItem;
                    }

                }
            }

            // Items without a modification use the global terrain item itself.
            if (!overriden)
            {
                zoneItem = ItemManager.Instance.terrainItems[i];
            }

            zoneItems[i] = zoneItem;
        }
    }
}
