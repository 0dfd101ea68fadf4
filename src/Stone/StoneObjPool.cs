/*
 * Recycles stone objects, grouped by tag. GetStone hands out the first inactive pooled object with
 * that tag, or instantiates a new one from the matching prefab in stoneObj. ReturnStone resets and
 * deactivates a pooled object so that a later GetStone can reuse it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Stone
{
    /// <summary>
    /// 石をプールし再利用できるようにするもの
    /// </summary>
    class StoneObjPool : MonoBehaviour
    {
        [SerializeField] List<GameObject> stoneObj;
        Dictionary<string, List<GameObject>> StonePool { get; set; }

        private void Awake()
        {
            StonePool = new Dictionary<string, List<GameObject>>();
        }

        GameObject GetStone(string type)
        {
            if (StonePool.ContainsKey(type))
            {
                foreach (var stone in StonePool[type])
                {
                    // Reuse only switches the object on. Its position and parent are whatever
                    // ReturnStone left: the origin, with no parent.
                    if (!stone.activeInHierarchy)
                    {
                        stone.SetActive(true);
                        return stone;
                    }
                }
                var obj1 = CreateStone(type);
                if (obj1 == null)
                {
                    // No prefab in stoneObj has this tag.
                    throw new Exception();
                }
                StonePool[type].Add(obj1);
                return obj1;
            }

            var obj = CreateStone(type);
            if (obj == null)
            {
                throw new Exception();
            }
            StonePool.Add(type, new List<GameObject>());
            StonePool[type].Add(obj);
            return obj;
        }

        void ReturnStone(GameObject stone)
        {
            // Objects are found by their current tag, and anything this pool did not create is
            // left untouched.
            string type = stone.tag;
            if (StonePool.ContainsKey(type))
            {
                if (StonePool[type].Contains(stone))
                {
                    stone.transform.parent = null;
                    stone.transform.position = Vector3.zero;
                    stone.transform.rotation = Quaternion.identity;
                    stone.SetActive(false);
                    return;
                }
            }
        }

        GameObject CreateStone(string type)
        {
            foreach (var iter in stoneObj)
            {
                // If several prefabs share the tag, the first one in the list wins.
                if (type == iter.tag)
                {
                    GameObject stone = Instantiate(iter);
                    stone.transform.parent = null;
                    stone.SetActive(true);
                    return stone;
                }
            }
            return null;
        }
    }
}
