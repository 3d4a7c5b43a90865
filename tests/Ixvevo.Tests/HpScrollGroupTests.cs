/*
 * Tests HpScrollListFast and HpScrollList built in code: a ScrollRect and a list on one view, with
 * an item template as a child. In the pooled test, 8 items bind entries 0 to 7 of 20 and, scrolled
 * to the bottom, rebind to entries 12 to 19, each moving to its entry's place. In the other test,
 * a list created with 5 entries and again with 3 ends with 3 items in one group, laid out left to
 * right. spacePerItem 2 adds 2 to each item's step, so rows step 42 and columns 102.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Ixvevo.Tests
{
    public class HpScrollGroupTests : IDisposable
    {
        readonly TestFolder folder = new TestFolder();

        public void Dispose() => folder.Dispose();

        /// <summary>A row as the list screens write theirs: it shows the entry of its scroll item's index at Start
        /// and again whenever the pooled item moves to another entry.</summary>
        public class Row : MonoBehaviour
        {
            public HpScrollItemFast scrollItemComponent;
            /// <summary>
            /// Stays -1 until Start reads the item's index.
            /// </summary>
            public int shown = -1;

            void Start()
            {
                shown = scrollItemComponent.itemIndex;
                // The subscription keeps shown in step whenever the pool moves this item to
                // another entry.
                scrollItemComponent.cb_OnItemIndexChanged += i => shown = i;
            }
        }

        /// <summary>A list as its prefab holds it: ScrollRect and list on the view, the item template a child.</summary>
        static T NewList<T>(Vector2 size, bool horizontal, HpScrollItem template) where T : HpScrollList
        {
            var view = new GameObject("List");
            // Built inactive so the list's Awake and OnEnable wait until its fields are set. The
            // final Engine.Step lets Start run.
            view.SetActive(false);
            view.AddComponent<RectTransform>().sizeDelta = size;
            var rect = view.AddComponent<ScrollRect>();
            rect.horizontal = horizontal;
            rect.vertical = !horizontal;
            var list = view.AddComponent<T>();
            list.theScrollRect = rect;
            list.itemToClone = template;
            list.spacePerItem = 2f;
            template.transform.SetParent(view.transform, false);
            view.SetActive(true);
            Engine.Step();
            return list;
        }

        static T NewItem<T>(float width, float height) where T : HpScrollItem
        {
            var go = new GameObject("Item");
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            var item = go.AddComponent<T>();
            (item.widthX, item.heightY) = (width, height);
            return item;
        }

        [Fact]
        public void APooledListBindsItsFirstEntriesThenRebindsItemsAsItScrollsToTheEnd()
        {
            var template = NewItem<HpScrollItemFast>(200, 40);
            template.gameObject.AddComponent<Row>().scrollItemComponent = template;
            var list = NewList<HpScrollListFast>(new Vector2(200, 100), false, template);

            list.useActiveControl = true; // the pooled lists move items only under active control
            list.itemNumPerGroup = 20;
            list.Create(0);
            Engine.Step();

            var items = list.GetScrollItems();
            Assert.Equal(Enumerable.Range(0, 8), items.Select(i => i.itemIndex));
            Assert.Equal(Enumerable.Range(0, 8), items.Select(i => i.GetComponent<Row>().shown));
            // Item 2 sits at -(2 × 42) - 20 = -104; the 20 matches half the item's 40 height.
            Assert.Equal(-2 * 42 - 20, items[2].transform.localPosition.y);
            // The content spans all 20 entries, 20 × 42 = 840, even though only 8 items exist.
            Assert.Equal(20 * 42, list.theScrollRect.content.sizeDelta.y);
            // The template only serves as the source to clone and is hidden.
            Assert.False(template.gameObject.activeSelf);

            // For a vertical ScrollRect, 0 is the bottom end.
            list.theScrollRect.verticalNormalizedPosition = 0f;
            Engine.Step();

            // The pooled items now bind the last eight entries, 12 to 19, in no set order, hence
            // the sort.
            Assert.Equal(Enumerable.Range(12, 8), items.Select(i => i.itemIndex).OrderBy(i => i));
            foreach (var item in items)
            {
                Assert.Equal(item.itemIndex, item.GetComponent<Row>().shown);
                Assert.Equal(-item.itemIndex * 42 - 20, item.transform.localPosition.y);
            }
        }

        [Fact]
        public void ARecreatedListHoldsOneItemPerEntryLaidOutInOrderAcross()
        {
            var template = NewItem<HpScrollItem>(100, 60);
            var list = NewList<HpScrollList>(new Vector2(300, 60), true, template);
            list.itemNumPerGroup = 5;
            list.Create(0);

            // Create is called again with fewer entries, and the result must not keep the first
            // call's five items.
            list.itemNumPerGroup = 3;
            list.Create(0);
            Engine.Step();

            var items = list.GetScrollItems();
            Assert.Equal(new[] { 0, 1, 2 }, items.Select(i => i.itemIndex));
            // The first centre is 100 / 2 = 50, then each step adds 102: 152 and 254.
            Assert.Equal(new[] { 50f, 152f, 254f }, items.Select(i => i.transform.localPosition.x));
            Assert.Equal(3 * 102, list.theScrollRect.content.sizeDelta.x);
            // A single group holding exactly 3 items shows the second Create replaced the first's
            // group.
            var group = Assert.Single(list.theScrollRect.content.GetComponentsInChildren<HpScrollGroup>());
            Assert.Equal(3, group.GetComponentsInChildren<HpScrollItem>().Length);
        }
    }
}
