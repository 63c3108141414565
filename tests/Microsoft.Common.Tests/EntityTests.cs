/*
 * Exercises the reflection helpers in Entity, the Table conversions they use and the object
 * extension methods. The tests use the Emp, Addr, Dept and Org classes plus small local classes
 * for fields, nesting, folders and options. Paths use dots to reach nested members and
 * [Field=value] to pick a list item. Emps numbers its items by position, so the sums, ids and
 * orders in the asserts can be traced from those numbers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Common.Extensoin;
using Xunit;

namespace Microsoft.Common.Tests
{
    public class EntityTests
    {
        public class Holder
        {
            /// <summary>
            /// A public field rather than a property, so path reads and writes must handle fields
            /// as well.
            /// </summary>
            public string Code;
            public Emp Emp { get; set; }
        }

        public class Wrap
        {
            public Holder H { get; set; }
        }

        public class Folder
        {
            public int Id { get; set; }
            public int ParentId { get; set; }
            public string Name { get; set; }
            public bool IsFolder { get; set; }
        }

        public class Option
        {
            public string Key { get; set; }
            public string Val { get; set; }
            public Guid Uid { get; set; }
        }

        /// <summary>
        /// Ids start at 1 and ages at 20 by position, so Emps("a","b") gives a with Id 1, Age 20
        /// and b with Id 2, Age 21.
        /// </summary>
        static List<Emp> Emps(params string[] names)
        {
            List<Emp> list = new List<Emp>();
            for (int i = 0; i < names.Length; i++) list.Add(new Emp { Id = i + 1, Name = names[i], Age = 20 + i });
            return list;
        }

        static string Names(IEnumerable<Emp> list)
        {
            List<string> names = new List<string>();
            foreach (Emp e in list) names.Add(e.Name);
            return string.Join(",", names);
        }

        static Dept DeptOf(int id, params string[] names)
        {
            Dept d = new Dept { Id = id, Name = "d" + id, Emps = Emps(names) };
            // Sets each Emp's DeptId to the department id so that key joins and filters line up.
            d.Emps.ForEach(e => e.DeptId = id);
            return d;
        }

        [Fact]
        public void GetPropertyReadsPathsFieldsAndRows()
        {
            Holder h = new Holder { Code = "c1", Emp = new Emp { Name = "Ann", Age = 30, Addr = new Addr { City = "Rome" } } };
            Assert.Equal("Rome", Entity.GetProperty(h, "Emp.Addr.City"));
            Assert.Equal("c1", Entity.GetProperty(h, "Code"));
            // An unknown member gives null here. Through GetValue it gives default(T), which is 0
            // for int.
            Assert.Null(Entity.GetProperty(h, "Missing"));
            Assert.Equal("Ann", Entity.GetProperty<string>(h, "Emp.Name"));
            Assert.Equal(30, Entity.GetValue<int>(h, "Emp.Age"));
            Assert.Equal(0, Entity.GetValue<int>(h, "Emp.Addr.Missing"));
            // Converting "Ann" to char yields its first character, 'A'.
            Assert.Equal('A', Entity.GetValue<char>(h, "Emp.Name"));
            DataTable dt = new DataTable();
            dt.Columns.Add("name");
            dt.Rows.Add("Bob");
            // The same call reads a column by name from a DataRow or from a DataRowView.
            Assert.Equal("Bob", Entity.GetProperty(dt.Rows[0], "name"));
            Assert.Equal("Bob", Entity.GetProperty(dt.DefaultView[0], "name"));
        }

        [Fact]
        public void GetComplexPropertyFiltersAList()
        {
            Dept d = DeptOf(1, "a", "b");
            Assert.True(Entity.IsIncludeListChildItemFilter("Emps[Id=2].Name"));
            Assert.False(Entity.IsIncludeListChildItemFilter("Emps.Name"));
            // [Id=2] picks the list item whose Id is 2, which is b, aged 21. No match gives null.
            Assert.Equal("b", Entity.GetComplexProperty(d, "Emps[Id=2].Name"));
            Assert.Equal(21, Entity.GetComplexValue<int>(d, "Emps[Id=2].Age"));
            Assert.Null(Entity.GetComplexProperty(d, "Emps[Id=9].Name"));
        }

        [Fact]
        public void SetPropertyWritesPathsAndListItems()
        {
            Wrap w = new Wrap { H = new Holder { Emp = new Emp { Addr = new Addr() } } };
            Entity.SetProperty(w, "H.Emp.Addr.City", "Oslo");
            // Values are converted to the member's type: 7 becomes "7", and "41.9" becomes 41 for
            // an int, with the fraction dropped.
            Entity.SetProperty(w, "H.Code", 7);
            Entity.SetProperty(w, "H.Emp.Age", "41.9");
            Assert.Equal("Oslo", w.H.Emp.Addr.City);
            Assert.Equal("7", w.H.Code);
            Assert.Equal(41, w.H.Emp.Age);
            Folder f = new Folder { IsFolder = true };
            // DBNull leaves the bool as it was, so IsFolder stays true.
            Entity.SetProperty(f, "IsFolder", DBNull.Value);
            Assert.True(f.IsFolder);

            Dept d = DeptOf(1, "a", "b", "c");
            Entity.SetComplexProperty(d, "Emps[Id=2].Name", "B");
            // Status x is written to the items whose Id is in "1,3". b, renamed to B by the
            // complex setter, keeps no Status.
            Entity.SetListItemValue(d.Emps, "Status", "x", "Id", "1,3");
            Assert.Equal("a:x,B:,c:x", string.Join(",", d.Emps.ConvertAll(e => e.Name + ":" + e.Status)));
            d.Emps[0].Addr = new Addr { City = "R" };
            // A path can continue past the filtered item into that item's own members.
            Entity.SetComplexProperty(d, "Emps[Id=1].Addr.City", "N");
            Assert.Equal("N", d.Emps[0].Addr.City);
        }

        [Fact]
        public void GetPropertyParentCreatesTheObjectsAlongThePath()
        {
            Dept d = new Dept();
            // The missing Emps list and an Emp with Id 5 are created along the path. The Emp,
            // which is the parent of Name, is returned. A second call finds the same item, and
            // passing false creates nothing and returns null.
            Emp e = (Emp)Entity.GetPropertyParent(d, "Emps[Id=5].Name");
            Assert.Same(e, Assert.Single(d.Emps));
            Assert.Equal(5, e.Id);
            Assert.Same(e, Entity.GetPropertyParent(d, "Emps[Id=5].Name"));
            Assert.Null(Entity.GetPropertyParent(new Dept(), "Emps[Id=5].Name", false));

            Holder h = new Holder();
            // The missing Emp and its Addr are created, and the Addr is returned.
            Addr a = (Addr)Entity.GetPropertyObject(h, "Emp.Addr");
            Assert.Same(a, h.Emp.Addr);
        }

        [Fact]
        public void CreateObjectAndListsFromObjectsRowsAndViews()
        {
            Emp src = new Emp { Id = 1, Name = "Ann", Age = 30 };
            // CreateObject returns a new instance that carries the source's Name and Age.
            Emp copy = Entity.CreateObject<Emp, Emp>(src);
            Assert.NotSame(src, copy);
            Assert.Equal("Ann 30", copy.Name + " " + copy.Age);
            Emp target = new Emp { Name = "old", Status = "keep" };
            Entity.RefreshObject(target, new Holder { Code = "x" });
            // Refreshing from a Holder leaves Name "old" as it was.
            Assert.Equal("old", target.Name);

            DataTable dt = new DataTable();
            dt.Columns.Add("Id", typeof(int));
            dt.Columns.Add("last_name");
            dt.Columns.Add("class_name");
            dt.Rows.Add(1, "Smith", "A");
            dt.Rows.Add(2, "Jones", "B");
            // The mapping text renames columns to members, with or without "as". Id maps by its
            // own name.
            List<Emp> fromRows = Entity.CreateList<Emp>(dt.Rows, typeof(Emp), "last_name as Name, class_name Status");
            Assert.Equal("1 Smith A,2 Jones B", string.Join(",", fromRows.ConvertAll(e => e.Id + " " + e.Name + " " + e.Status)));
            List<Emp> fromView = Entity.CreateList<Emp>(dt.DefaultView, typeof(Emp), "last_name Name", true);
            // With the trailing true, only the mapped column is copied, so Id stays 0.
            Assert.Equal("0 Smith,0 Jones", string.Join(",", fromView.ConvertAll(e => e.Id + " " + e.Name)));
            Assert.Equal(2, Entity.CreateList(Emps("a", "b"), typeof(Emp)).Count);
        }

        [Fact]
        public void SortByRules()
        {
            List<Emp> list = Emps("b", "a", "c");
            list[1].Age = 22;
            // The ages are b 20, a 22 and c 22, so Age desc then Name gives a, c, b. The returned
            // list is sorted while the original keeps its order.
            Assert.Equal("a,c,b", Names(Entity.Sort(list, "Age desc,Name")));
            Assert.Equal("b,a,c", Names(list));
            // Passing false sorts the list itself.
            Entity.Sort(list, "Name", false);
            Assert.Equal("a,b,c", Names(list));
            list[0].Status = "z";
            // Only a has a Status, so b and c, with no Status, sort ahead of "z".
            Assert.Equal("b,c,a", Names(Entity.Sort(list, "Status")));
        }

        [Fact]
        public void JoinPrimaryChildAttachesChildrenByKey()
        {
            List<Dept> depts = new List<Dept> { new Dept { Id = 1 }, new Dept { Id = 2 } };
            List<Emp> emps = Emps("a", "b", "c");
            emps[0].DeptId = 2; emps[1].DeptId = 1; emps[2].DeptId = 2;
            // Children are attached by matching DeptId to Id, in child order: dept 1 gets b, and
            // dept 2 gets a and c.
            Entity.JoinPrimaryChild(depts, emps, "Emps", "Id", "DeptId");
            Assert.Equal("b", Names(depts[0].Emps));
            Assert.Equal("a,c", Names(depts[1].Emps));
        }

        [Fact]
        public void TreeRowsFromAList()
        {
            List<Folder> list = new List<Folder> { new Folder { Id = 1, Name = "root", IsFolder = true }, new Folder { Id = 2, ParentId = 1, Name = "leaf" } };
            List<TreeRowData> rows = Entity.ConvertListToTreeRowList(list, "folder", "Id", "Name", "ParentId", null, null, true);
            // Tip was not mapped, so it joins as empty. IsFolder is the text "True" or "False",
            // following each Folder's flag.
            Assert.Equal("folder|1|root||True", string.Join("|", rows[0].Type, rows[0].Id, rows[0].Text, rows[0].Tip, rows[0].IsFolder));
            Assert.Equal("1", rows[1].ParentId);
            Assert.Equal("False", rows[1].IsFolder);
            Assert.Same(list[1], rows[1].Source);
            // With the last flag false, Source stays null. A text member that does not exist
            // leaves Text null.
            Assert.Null(Entity.ConvertDataToTreeRow(list[0], null, "Id", "Name", null, null, null, false).Source);
            Assert.Null(Entity.ConvertDataToTreeRow(list[0], null, "Id", "Missing", null, null, null, false).Text);
        }

        [Fact]
        public void BetweenListShapes()
        {
            List<Option> options = new List<Option> { new Option { Key = "Name", Val = "Ann" }, new Option { Key = "Age", Val = "33" } };
            // Each option sets the member named by Key to Val, and "33" is converted to the int
            // Age.
            Emp e = Entity.ConvertOptionListToData<Emp>(null, options, "Key", "Val");
            Assert.Equal("Ann 33", e.Name + " " + e.Age);
            List<Emp> emps = Emps("a", "b");
            // An array passed as a plain object is still turned into a list of its two items.
            Assert.Equal(2, Entity.ConvertObjectToList<Emp>((object)emps.ToArray()).Count);
            Assert.Same(emps[1], Entity.ConvertToObjectList(emps)[1]);
            Assert.True(Entity.IsList(typeof(Dept), "Emps"));
            Assert.False(Entity.IsList(typeof(Dept), "Name"));
            Assert.Equal(typeof(Emp), Entity.GetListItemType(typeof(List<Emp>)));
        }

        [Fact]
        public void DictionariesAndDistinctLists()
        {
            List<Emp> emps = Emps("a", "b", "c");
            emps[2].Id = 1;
            // c also has Id 1, so the first item for each key is kept, giving a and b.
            Dictionary<string, Emp> byId = Entity.ConvertListToDictionary<Emp>(emps, "Id");
            Assert.Equal("a,b", Names(byId.Values));
            // A compound key joins its values with '_', giving "1_c".
            Assert.Equal("c", Entity.ConvertListToDictionary<Emp>(emps, "Id,Name")["1_c"].Name);
            Assert.Equal("b", Entity.ConvertListToIntDictionary<Emp>(emps, "Id")[2].Name);
            Assert.Equal("b", Entity.ConvertListToLongDictionary<Emp>(emps, "Id")[2L].Name);
            Guid g = Guid.NewGuid();
            List<Option> options = new List<Option> { new Option { Uid = g } };
            Assert.Same(options[0], Entity.ConvertListToGuidDictionary<Option>(options, "Uid")[g]);
            // The first item for each Id is kept, giving a and b.
            Assert.Equal("a,b", Names(Entity.GetDistnctList<Emp>(emps, "Id")));
            Assert.Equal("b", Entity.GetDictionaryData<Emp>(byId, "2").Name);
            Assert.Equal("b", Entity.GetDictionaryData<Emp>(Entity.ConvertListToIntDictionary<Emp>(emps, "Id"), 2).Name);
            // A missing key gives null instead of throwing.
            Assert.Null(Entity.GetDictionaryData<Emp>(byId, "9"));
        }

        [Fact]
        public void CompareObjectsAndLists()
        {
            Emp a = new Emp { Id = 1, Name = "a", Note = "x", Addr = new Addr { City = "R" } };
            Emp b = new Emp { Id = 1, Name = "a", Note = "y", Addr = new Addr { City = "R" } };
            // Only Note differs, yet the objects compare equal, so Note is not taken into account.
            // Nested Addr values are compared by value.
            Assert.True(Entity.CompareObjectValue(a, b));
            b.Addr.City = "S";
            Assert.False(Entity.CompareObjectValue(a, b));
            Assert.False(Entity.CompareObjectValue(null, b));
            // Listing Addr excludes it, so the changed City no longer matters.
            Assert.True(Entity.CompareObjectValue(a, b, "Addr"));
            // Id differs and is not in the excluded list, so the objects differ.
            Assert.False(Entity.CompareObjectValue(a, new Emp { Id = 2, Name = "a", Addr = a.Addr }, "DeptId,Addr"));
            Assert.True(Entity.CompareObjectValueByFields(a, b, "Id,Name"));
            Assert.False(Entity.CompareObjectValueByFields(a, b, "Addr,City"));
            Assert.True(Entity.CompareListValue(Emps("a", "b"), Emps("a", "b")));
            // Lists of different lengths never compare equal.
            Assert.False(Entity.CompareListValue(Emps("a", "b"), Emps("a")));
            Assert.False(Entity.CompareListValueByFields(Emps("a", "b"), Emps("a", "c"), "Name"));
            // Comparing by Id alone ignores the differing names b and c.
            Assert.True(Entity.CompareListValueByFields(Emps("a", "b"), Emps("a", "c"), "Id"));
        }

        [Fact]
        public void SplitModifyListSortsItemsByStatus()
        {
            List<Emp> list = Emps("a", "b", "c", "d");
            list[0].Status = "new"; list[1].Status = "update"; list[2].Status = "delete";
            // Status new, update and delete each fill one list. d has no Status and lands in none.
            ModifySplitResult<Emp> result = Entity.SplitModifyList(list, "Status");
            Assert.Equal("a", Assert.Single(result.NewList).Name);
            Assert.Equal("b", Assert.Single(result.UpdateList).Name);
            Assert.Equal("c", Assert.Single(result.DeleteList).Name);
        }

        [Fact]
        public void GetModifyListMarksNewUpdatedAndDeletedItems()
        {
            List<Emp> init = Emps("a", "b", "c");
            List<Emp> src = Emps("a", "B");
            src.Add(new Emp { Id = 9, Name = "n" });
            EntityCompareDelegate<Emp> differs = (x, y, ex) => !Entity.CompareObjectValue(x, y, ex);
            // Items are matched to init by Id. Id 9 is new, c (Id 3) is missing from src and so
            // deleted, b renamed B is updated, and the unchanged a is left out. The result holds
            // the new items, then the deleted ones, then the updated ones.
            List<Emp> changed = Entity.GetModifyList(src, init, "Id", "Status", differs, null, true);
            Assert.Equal(new[] { "n:new", "c:delete", "B:update" }, changed.ConvertAll(e => e.Name + ":" + e.Status));
        }

        [Fact]
        public void GroupIndexSumsAndRemove()
        {
            List<Emp> list = Emps("a", "b", "c", "d");
            list[0].Status = "x"; list[1].Status = "x"; list[2].Status = "y"; list[3].Status = "x";
            Entity.SetListGroupIndex(list, "Status", "DeptId");
            // Each run of consecutive equal Status values gets one index, counted from 0 and
            // written to DeptId. x and x share 0, y gets 1, and the later x starts group 2.
            Assert.Equal("0,0,1,2", string.Join(",", list.ConvertAll(e => e.DeptId)));
            // The ages sum to 20+21+22+23 = 86. The x rows alone give 20+21+23 = 64. Sums come
            // back as decimal.
            Assert.Equal(86m, Entity.GetSumValue(list, "Age"));
            Assert.Equal(64m, Entity.GetSumValue(list, "Age", "Status", "x"));
            // Every item with Status x is removed, which leaves c.
            Entity.Remove(list, "Status", "x");
            Assert.Equal("c", Names(list));
        }

        [Fact]
        public void IdAndValueStringsForSql()
        {
            List<Emp> list = Emps("a", "b", "c");
            list[2].Id = 1;
            list[0].Status = "x";
            Assert.Equal("1,2", Entity.GetIDS(new List<int> { 1, 2 }));
            Assert.Equal("'1','2'", Entity.GetIDS(list, "Id", true));
            // Filtering on Name b picks Id 2, and filtering on Status x picks a's Id 1.
            Assert.Equal("2", Entity.GetIDS(list, "Id", "Name", "b"));
            Assert.Equal("1", Entity.GetIDS(list, "Id", "Status", (object)"x"));
            // The second member is appended in parentheses when it is set, so a becomes a(x).
            Assert.Equal("a(x),b,c", Entity.GetValueString(list, "Name", "Status"));
            Assert.Equal("'1','2','1'", Entity.GetValueString(list, "Id", null, true));
            // The first occurrence is kept, so 1, 2, 1 becomes 1,2.
            Assert.Equal("1,2", Entity.GetDistinctValueString(list, "Id"));
            Assert.Equal("'1','2','3'", Entity.GetChildIds<Emp>(Emps("a", "b", "c"), "Id", null, null, true));
            Assert.Equal("'1','2'", Entity.GetChildIds(null, null, list, "Id", true));
            DataTable dt = new DataTable("t");
            dt.Columns.Add("code");
            dt.Rows.Add("x"); dt.Rows.Add("y");
            // For a DataTable the separator is the last argument, ';'.
            Assert.Equal("x;y", Entity.GetValueString(dt, "code", null, null, null, ";"));
        }

        static List<Org> Orgs()
        {
            Dept d1 = DeptOf(1, "a", "b");
            Dept d2 = DeptOf(2, "c");
            // Only b in dept 1 has Status x, and the filters below pick it.
            d1.Emps[1].Status = "x";
            return new List<Org> { new Org { Name = "o1", Depts = new List<Dept> { d1, d2 } }, new Org { Name = "o2", Depts = new List<Dept> { DeptOf(3, "d") } } };
        }

        [Fact]
        public void FilterAndNavigateNestedLists()
        {
            List<Org> orgs = Orgs();
            List<Dept> depts = orgs[0].Depts;
            Assert.Equal("b", Names(Entity.GetChildList(depts[0].Emps, "Status", "x")));
            Assert.Equal("a", Names(Entity.GetChildList(depts[0].Emps, "Age", "21", "<")));
            // The orgs hold 2 and 1 departments, 3 in all.
            Assert.Equal(3, Entity.GetChildList<Org, Dept>(orgs, "Depts").Count);
            Assert.Equal("a,b,c,d", Names(Entity.GetNestChildList<Org, Dept, Emp>(orgs, "Depts", "Emps")));
            List<Emp> copies = Entity.CopyNestChildList<Org, Dept, Emp>(orgs, "Depts", "Id", "1", "Emps", "Status", "x");
            Assert.Equal("b", Names(copies));
            // The items returned are copies, not the same Emp objects.
            Assert.NotSame(depts[0].Emps[1], copies[0]);
            Assert.Equal("b", Names(Entity.GetNestChildList<Org, Dept, Emp>(orgs, "Depts", null, null, "Emps", "Status", "x")));
            List<Dept> filtered = Entity.GetChildList<Org, Dept, Emp>(orgs, "Depts", "Id", "1", "Emps", "Status", "x");
            Assert.Equal("b", Names(Assert.Single(filtered).Emps));
            // The filtered department holds only b, while the source department still has both
            // Emps.
            Assert.Equal(2, depts[0].Emps.Count);
            // The call is given a Serial.Copy, which leaves depts untouched for the asserts that
            // follow.
            List<Dept> source = Entity.GetSourceList<Dept, Emp>(Serial.Copy(depts) as List<Dept>, "Id", "1", "Emps", "Status", "x");
            Assert.Equal("b", Names(Assert.Single(source).Emps));
            List<Org> nested = Entity.GetSourceList<Org, Dept, Emp>(Serial.Copy(orgs) as List<Org>, "Depts", "Id", "2", "Emps", "Name", "c");
            Assert.Equal("c", Names(Assert.Single(nested[0].Depts).Emps));
            Assert.Equal("c", Entity.GetChildObject(depts[1].Emps, "Name", "c").Name);
            Assert.Equal("b", Entity.GetChildObject<Emp, Emp>(depts[0].Emps, "Id", "2").Name);
            Assert.Equal(1, Entity.GetChildIndex(depts[0].Emps, "Name", "b"));
            Assert.Equal(-1, Entity.GetChildIndex(depts[0].Emps, "Name", "z"));
            // The last item of dept 1's Emps is b.
            Assert.Equal("b", ((Emp)Entity.GetLastItem(depts[0], "Emps")).Name);
            // No Emp is named "new", so one is appended to dept 2's list and returned.
            Emp made = Entity.GetChildList<Emp>(depts[1], "Emps", "Name", "new");
            Assert.Equal(2, depts[1].Emps.Count);
            Assert.Same(made, depts[1].Emps[1]);
        }

        [Fact]
        public void CreateListSummaryEntityJoinsTextAndValue()
        {
            List<Emp> list = Emps("a", "b");
            list[0].Status = "x"; list[1].Status = "y";
            SummaryEntityData sum = Entity.CreateListSummaryEntity(list, "Name", "Id", "[{0}]", "Status", "({0})", "Age");
            // Text puts the Status in the prefix format, then the Name, then the Age in the suffix
            // format, giving [x]a(20). Value joins the Ids with commas.
            Assert.Equal("[x]a(20),[y]b(21)", sum.Text);
            Assert.Equal("1,2", sum.Value);
            Assert.Same(list, sum.Source);
            // Addr and Note are left out of the table.
            DataTable dt = Table.ConvertListToTable(list, null, "Addr,Note");
            SummaryEntityData fromTable = Entity.CreateListSummaryEntity(dt, "Name", "Id", "[{0}]", "Status", null, null);
            Assert.Equal("[x]a,[y]b", fromTable.Text);
            Assert.Equal("1,2", fromTable.Value);
        }

        [Fact]
        public void MergeChildListsAndCountChildren()
        {
            List<Dept> depts = new List<Dept> { DeptOf(1, "a", "b"), DeptOf(2, "c") };
            Assert.Equal("a,b,c", Names(Entity.MergeChildList<Dept, Emp>(depts, "Emps")));
            Assert.Equal(3, Entity.GetChildCount<Dept, Emp>(depts, "Emps"));
            // The second list holds dept 2 twice, so c is merged twice.
            Assert.Equal("a,b,c,c", Names(Entity.MergeChildList<Dept, Emp>(depts[0], new List<Dept> { depts[1], depts[1] }, "Emps")));
            Assert.Equal(2, Entity.GetListCount(depts));
            // null counts as 0, and a DataTable counts its rows.
            Assert.Equal(0, Entity.GetListCount(null));
            Assert.Equal(1, Entity.GetListCount(Table.ConvertListToTable(Emps("a"), null, "Addr,Note")));
        }

        [Fact]
        public void PickMoveResetAndClearListItems()
        {
            List<Emp> list = Emps("a", "b", "c");
            list[0].Status = "x"; list[1].Status = "y";
            // The ids in the path are tried in order 3, 2, 1, and the first item whose Status
            // matches wins. c has no Status, so b is chosen. "NotNull" matches any Status that is
            // set, and "z" matches nothing, which gives null.
            Assert.Equal("b", Entity.GetObjectFromPath(list, "3,2,1", "Id", "Status", "y", "").Name);
            Assert.Equal("b", Entity.GetObjectFromPath(list, "3,2,1", "Id", "Status", "NotNull", "").Name);
            Assert.Null(Entity.GetObjectFromPath(list, "3,2,1", "Id", "Status", "z", ""));

            // Moving index 2 up swaps it with index 1 and returns the new index, 1. Moving the
            // first item up returns -1.
            Assert.Equal(1, Entity.MoveListItem(list, 2, "up"));
            Assert.Equal("a,c,b", Names(list));
            Assert.Equal(-1, Entity.MoveListItem(list, 0, "up"));

            List<Emp> init = Emps("a", "c", "b");
            // "update" replaces index 0 in both list and init, with a separate object in each.
            Entity.ResetListItem(list, "update", 0, new Emp { Name = "A" }, init);
            Assert.Equal("A,c,b", Names(list));
            Assert.Equal("A,c,b", Names(init));
            Assert.NotSame(list[0], init[0]);
            // "remove" deletes index 1 from both lists.
            Entity.ResetListItem(list, "remove", 1, null, init);
            Assert.Equal("A,b", Names(list));
            Assert.Equal("A,b", Names(init));

            Dept d = DeptOf(1, "x", "y");
            // The given items are appended after the existing ones.
            Entity.ResetListItems(list, d.Emps);
            Assert.Equal("A,b,x,y", Names(list));
            // The named list is emptied and returned.
            Assert.Empty((List<Emp>)Entity.ClearListItems(d, "Emps"));
            Entity.ClearListItems(list);
            Assert.Empty(list);
        }

        [Fact]
        public void ConvertToPaginationResultCountsPages()
        {
            PaginationData page = new PaginationData { PageIndex = 2, PageSize = 2, RecNum = 5, Table = Table.ConvertListToTable(Emps("e"), null, "Addr,Note") };
            PaginationResult<List<Emp>> result = Entity.ConvertToPaginationResult<Emp>(page, null, null);
            // 5 records at 2 per page need 3 pages.
            Assert.Equal(3, result.PageCount);
            Assert.Equal(2, result.PageIndex);
            Assert.Equal("e", Names(result.Data));
        }

        [Fact]
        public void ObjectExtensionForwardsToEntity()
        {
            object list = Emps("a", "b", "c");
            ((List<Emp>)list)[1].Status = "x";
            // These extension methods on object forward to Entity. The ages sum to 20+21+22 = 63,
            // and only b, aged 21, has Status x.
            Assert.Equal(3, list.GetCount());
            Assert.Equal("'1','2','3'", list.GetIDS<Emp>("Id", true));
            Assert.Equal("a,b,c", list.GetValues<Emp>("Name"));
            Assert.Equal("2", list.GetIDS<Emp>("Id", "Status", "x"));
            Assert.Equal("b", list.GetChildObject<Emp>("Status", "x").Name);
            // "!=" keeps the two items whose Status is not x.
            Assert.Equal(2, list.GetChildList<Emp>("Status", "x", "!=").Count);
            Assert.Equal(63m, list.GetSumValue<Emp>("Age"));
            Assert.Equal(21m, list.GetSumValue<Emp>("Age", "Status", "x"));
            Assert.Equal("a,b,c", list.GetValueString("Name"));
            Assert.Equal("b", list.GetValueString("Name", "Status", "x"));
            Assert.Equal("1,2,3", list.GetDistinctValueString("Id"));
            // Removing the x item leaves 2 items.
            list.Remove<Emp>("Status", "x");
            Assert.Equal(2, list.GetCount());
        }
    }
}
