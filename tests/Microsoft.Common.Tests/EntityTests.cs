using System.Collections.Generic;
using Xunit;

namespace Microsoft.Common.Tests
{
    public class EntityTests
    {
        static List<Emp> Emps(params string[] names)
        {
            List<Emp> list = new List<Emp>();
            for (int i = 0; i < names.Length; i++) list.Add(new Emp { Id = i + 1, Name = names[i], Age = 20 + i });
            return list;
        }

        [Fact]
        public void SplitModifyListSortsItemsByStatus()
        {
            List<Emp> list = Emps("a", "b", "c", "d");
            list[0].Status = "new"; list[1].Status = "update"; list[2].Status = "delete";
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
            List<Emp> changed = Entity.GetModifyList(src, init, "Id", "Status", differs, null, true);
            Assert.Equal(new[] { "n:new", "c:delete", "B:update" }, changed.ConvertAll(e => e.Name + ":" + e.Status));
        }

        [Fact]
        public void CreateListSummaryEntityJoinsTextAndValue()
        {
            SummaryEntityData sum = Entity.CreateListSummaryEntity(Emps("a", "b"), "Name", "Id");
            Assert.Equal("a,b", sum.Text);
            Assert.Equal("1,2", sum.Value);
        }
    }
}
