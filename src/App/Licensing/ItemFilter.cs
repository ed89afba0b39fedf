/*
 * Filters lists of platform items by their FQID: it collects cameras from an item tree, tests
 * whether a list contains an item and removes one entry. Membership and removal match by ObjectId
 * rather than by reference.
 */
using System.Collections.Generic;
using VideoOS.Platform;

namespace App.Licensing
{
    internal class ItemFilter
    {
        /// <summary>
        /// Walks the tree depth-first. Leaf items (FolderType.No) are kept only when they are
        /// cameras. Folder-type items are searched through their children if they are servers,
        /// cameras or folders, and other folder kinds are skipped. Duplicates are kept, and an
        /// empty input yields an empty list.
        /// </summary>
        public static List<Item> GetCameras(List<Item> items)
        {
            List<Item> list = new List<Item>();
            foreach (Item item in items)
            {
                if (item.FQID.FolderType == FolderType.No)
                {
                    if (item.FQID.Kind == Kind.Camera)
                    {
                        list.Add(item);
                    }
                    continue;
                }
                if (item.FQID.Kind == Kind.Server || item.FQID.Kind == Kind.Camera || item.FQID.Kind == Kind.Folder)
                {
                    list.AddRange(GetCameras(item.GetChildren()));
                }
            }
            return list;
        }

        public static bool ContainsItem(List<Item> items, Item target)
        {
            foreach (Item item in items)
            {
                if (item.FQID.ObjectId == target.FQID.ObjectId)
                {
                    return true;
                }
            }
            return false;
        }

        public static List<Item> ExcludeById(List<Item> items, string objectId)
        {
            List<Item> list = new List<Item>();
            foreach (Item item in items)
            {
                // Compares the string form of ObjectId, so objectId must use that same text
                // format. A string that matches nothing removes nothing and returns a full copy.
                if (item.FQID.ObjectId.ToString() != objectId)
                {
                    list.Add(item);
                }
            }
            return list;
        }
    }
}
