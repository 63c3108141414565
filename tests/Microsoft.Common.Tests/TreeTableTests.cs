/*
 * Exercises the tree helpers of ComEntitySQLite on a node table in which parent_id links a row to
 * its parent, 0 marks a top node and seq orders siblings. Each test builds a fresh six-node tree
 * in its own temporary database, calls one insert, update, delete, query or numbering helper, and
 * reads the table back as comma-joined text through Column. Write helpers run on the transaction
 * that InTransaction hands out. Other helpers take the bare connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using Xunit;

namespace Microsoft.Common.Tests
{
    public class TreeTableTests
    {
        public class Node
        {
            public long Id { get; set; }
            public long Parent_Id { get; set; }
            public string Name { get; set; }
            public long Seq { get; set; }
        }

        /// <summary>
        /// Only id, parent_id, name and seq are seeded; code, lvl, path_name and kind stay null
        /// until the numbering helpers fill them. Autoincrement gives rows inserted without an id
        /// the values 7, then 8.
        /// </summary>
        const string NodeTable = "create table node(id integer primary key autoincrement, parent_id integer, name text, seq integer, code text, lvl integer, path_name text, kind text)";

        // A(1) > A1(2) > A1a(3) > A1a-i(4); A(1) > A2(5); B(6)
        static TestDatabase TreeDb()
        {
            return new TestDatabase(NodeTable, @"insert into node(id, parent_id, name, seq) values
                (1, 0, 'A', 100), (2, 1, 'A1', 100), (3, 2, 'A1a', 100), (4, 3, 'A1a-i', 100), (5, 1, 'A2', 200), (6, 0, 'B', 200)");
        }

        /// <summary>
        /// Joins the value of the chosen expression from each matching row with commas; where and
        /// order are SQL fragments pasted into the query. A null cell prints as an empty entry,
        /// which is why some expected strings end in a comma.
        /// </summary>
        static string Column(TestDatabase db, string col, string where = "1=1", string order = "id")
        {
            List<string> values = new List<string>();
            foreach (DataRow r in db.Query("select " + col + " from node where " + where + " order by " + order).Rows) values.Add(r[0].ToString());
            return string.Join(",", values);
        }

        static DataRow NewNode(TestDatabase db, long parent, string name, long seq)
        {
            // The id column is left unset, so the database assigns it on insert.
            DataRow row = ComEntitySQLite.CreateRow("node", "id,parent_id,name,seq", db.Conn);
            row["parent_id"] = parent; row["name"] = name; row["seq"] = seq;
            return row;
        }

        [Fact]
        public void InsertTreeRowRenumbersTheSiblings()
        {
            using (TestDatabase db = TreeDb())
            {
                TreeRowData node = null;
                db.InTransaction(trans =>
                {
                    // Seq 150 places Ax between A1 at 100 and A2 at 200 under parent 1. C at seq
                    // 250 goes after the top nodes that the parent_id=0 filter selects.
                    node = ComEntitySQLite.InsertTreeRowa<Node>(NewNode(db, 1, "Ax", 150), "parent_id,name,seq", "id", "name", "parent_id", "seq", null, null, null, trans);
                    ComEntitySQLite.InsertTreeRowNoParent<Node>(NewNode(db, 0, "C", 250), "parent_id,name,seq", "id", "name", "seq", null, null, "parent_id=0", trans);
                });
                Assert.Equal("Ax", node.Text);
                Assert.Equal("1", node.ParentId);
                // Ordered by id, Ax (id 7) comes last. Renumbering by hundreds in seq order gives
                // A1 100, Ax 200 and A2 300.
                Assert.Equal("A1:100,A2:300,Ax:200", Column(db, "name || ':' || seq", "parent_id=1"));
                Assert.Equal("A:100,B:200,C:300", Column(db, "name || ':' || seq", "parent_id=0"));
            }
        }

        [Fact]
        public void InsertTreeRowWithIdentityReturnsTheNewId()
        {
            using (TestDatabase db = TreeDb())
            {
                TreeRowData node = null, top = null;
                db.InTransaction(trans =>
                {
                    node = ComEntitySQLite.InsertTreeRowWithIdentity<Node>(NewNode(db, 6, "B1", 100), "id", "name", "parent_id", "seq", null, null, null, trans);
                    top = ComEntitySQLite.InsertTreeRowWithIdentityNoParent<Node>(NewNode(db, 0, "C", 300), "id", "name", "seq", null, null, "parent_id=0", trans);
                });
                // The new id comes back both as text and on the Node held in Source. B1 gets 7,
                // and C, inserted next, gets 8.
                Assert.Equal("7", node.Id);
                Assert.Equal(7, ((Node)node.Source).Id);
                Assert.Equal("8", top.Id);
                Assert.Equal("B1", Column(db, "name", "id=7"));
            }
        }

        [Fact]
        public void UpdateTreeRowMovesTheNodeWithItsFieldList()
        {
            using (TestDatabase db = TreeDb())
            {
                DataRow row = ComEntitySQLite.Select("select id, parent_id, name as title, seq from node where id=5", db.Conn, "node").Table.Rows[0];
                row["parent_id"] = 6; row["title"] = "B0"; row["seq"] = 50;
                TreeRowData node = null;
                // The select renamed name to title, so the field list entry "name title" pairs the
                // table column with the row column. Title is also passed as the text column, so
                // Text reads B0.
                db.InTransaction(trans => node = ComEntitySQLite.UpdateTreeRow<Node>(row, "id=5", "parent_id,name title,seq", "id", "title", "parent_id", "seq", null, null, null, trans));
                Assert.Equal("B0", node.Text);
                // B had no children, so A2 becomes its only child and its seq 50 is renumbered to
                // 100.
                Assert.Equal("6:B0:100", Column(db, "parent_id || ':' || name || ':' || seq", "id=5"));
                DataRow top = ComEntitySQLite.Select("select id, parent_id, name, seq from node where id=6", db.Conn, "node").Table.Rows[0];
                top["seq"] = 10;
                db.InTransaction(trans => ComEntitySQLite.UpdateTreeRowNoParent<Node>(top, "id=6", "seq", "id", "name", "seq", null, null, "parent_id=0", trans));
                // B's seq 10 sorts before A's 100, so the top nodes renumber to B 100 and A 200.
                Assert.Equal("B:100,A:200", Column(db, "name || ':' || seq", "parent_id=0", "seq"));
            }
        }

        [Fact]
        public void DeleteTreeNodeRemovesTheSubtree()
        {
            using (TestDatabase db = TreeDb())
            {
                ComEntitySQLite.DeleteTreeNode("node", "id", "parent_id", 2L, db.Conn);
                Assert.Equal("1,5,6", Column(db, "id"));
                Assert.ThrowsAny<Exception>(() => ComEntitySQLite.DeleteTreeNode("nothere", "id", "parent_id", 2L, db.Conn));
                // The call that failed on a missing table must still have closed the connection.
                Assert.Equal(ConnectionState.Closed, db.Conn.State);
            }
        }

        [Fact]
        public void DeleteTreeNodeAppliesTheWhereToTheNodeItself()
        {
            using (TestDatabase db = TreeDb())
            {
                // A1 itself is left out by the where, so are its direct children; A1a-i goes
                ComEntitySQLite.DeleteTreeNode("node", "id", "parent_id", 2L, "name <> 'A1'", db.Conn);
                Assert.Equal("1,2,3,5,6", Column(db, "id"));
            }
        }

        [Fact]
        public void GetTreeChildNodeIdsListsTheSubtree()
        {
            using (TestDatabase db = TreeDb())
            {
                // The list starts with the given node and covers every descendant. A long id
                // yields bare numbers; a string id yields quoted items, ready for an SQL in
                // clause.
                Assert.Equal("1,2,3,4,5", ComEntitySQLite.GetTreeChildNodeIDS("node", "id", "parent_id", 1L, db.Conn));
                Assert.Equal("'3','4'", ComEntitySQLite.GetTreeChildNodeIDS("node", "id", "parent_id", "3", db.Conn));
                Assert.ThrowsAny<Exception>(() => ComEntitySQLite.GetTreeChildNodeIDS("nothere", "id", "parent_id", 1L, db.Conn));
                Assert.Equal(ConnectionState.Closed, db.Conn.State);
            }
        }

        [Fact]
        public void SelectByNodeIdGivesTheSubtreeWithDepth()
        {
            using (TestDatabase db = TreeDb())
            {
                // The subtree includes A1 itself at depth 0, and depth grows by one per level
                // down.
                DataTable dt = ComEntitySQLite.SelectByNodeId(2L, "select id, parent_id, name from node", "id", "parent_id", "depth", db.Conn, true, false);
                List<string> rows = new List<string>();
                foreach (DataRow r in dt.Rows) rows.Add(r["name"] + ":" + r["depth"]);
                Assert.Equal("A1:0,A1a:1,A1a-i:2", string.Join(",", rows));
            }
        }

        [Fact]
        public void SelectByNodeIdPagesTheSubtree()
        {
            using (TestDatabase db = TreeDb())
            {
                // RecNum counts the whole five-node subtree of A, while Table holds one page. At
                // two rows per page, the second page holds the third and fourth rows, A1a and
                // A1a-i.
                PaginationData page = ComEntitySQLite.SelectByNodeId(1L, "select id, parent_id, name from node", "id", "parent_id", "depth", db.Conn, true, 2, 2, false);
                Assert.Equal(5, page.RecNum);
                Assert.Equal("A1a,A1a-i", page.Table.Rows[0]["name"] + "," + page.Table.Rows[1]["name"]);
            }
        }

        [Fact]
        public void GetPathIdsWalksUpToTheTop()
        {
            using (TestDatabase db = TreeDb())
            {
                // The path starts at the node itself and climbs through each parent, stopping at
                // A, whose parent 0 has no row.
                Assert.Equal("4,3,2,1", ComEntitySQLite.GetPathIds("node", "id", "parent_id", 4L, null, db.Conn));
            }
        }

        [Fact]
        public void RefreshTreeChildNodeIdxRenumbersByHundreds()
        {
            using (TestDatabase db = TreeDb())
            {
                // Seq 7 puts A2 ahead of A1 at 100. Renumbering parent 1's children by hundreds
                // then gives A2 100 and A1 200.
                db.Exec("update node set seq = 7 where id = 5");
                db.InTransaction(trans => ComEntitySQLite.RefreshTreeChildNodeIdx("1", "node", "id", "parent_id", "seq", null, trans));
                Assert.Equal("A2:100,A1:200", Column(db, "name || ':' || seq", "parent_id=1", "seq"));
            }
        }

        static List<TreeTableAssistInfo> Assists()
        {
            return new List<TreeTableAssistInfo>
            {
                new TreeTableAssistInfo { DesColumn = "path_name", Value = "name", ValueType = TreeTableValueType.Join, Tag = "/" },
                new TreeTableAssistInfo { DesColumn = "kind", Value = "dept", ValueType = TreeTableValueType.Constant }
            };
        }

        [Fact]
        public void UpdateTreeNodeAssistInfoFillsCodesLevelsAndPaths()
        {
            using (TestDatabase db = TreeDb())
            {
                // Each level appends a two-digit sibling number counted from 00. A gets 00, A1
                // 0000, A1a 000000, A1a-i 00000000, and A's second child A2 gets 0001. Levels
                // count from 0 at A. B lies outside A's subtree and keeps null.
                ComEntitySQLite.UpdateTreeNodeAssistInfo("node", "id", "parent_id", "code", "lvl", 1L, 0, 2, null, Assists(), db.Conn);
                Assert.Equal("00,0000,000000,00000000,0001,", Column(db, "code"));
                Assert.Equal("0,1,2,3,1,", Column(db, "lvl"));
                Assert.Equal("A,A/A1,A/A1/A1a,A/A1/A1a/A1a-i,A/A2,", Column(db, "path_name"));
                Assert.Equal("dept,dept,dept,dept,dept,", Column(db, "kind"));

                db.Exec("insert into node(id, parent_id, name) values(7, 3, 'A1a-ii')");
                ComEntitySQLite.UpdateTreeNodeAssistInfo("node", "id", "parent_id", "code", "lvl", 7L, 0, 2, null, Assists(), db.Conn);
                // Run for the new node alone, the helper builds on its parent A1a (code 000000,
                // level 2). Sibling A1a-i holds 00000000, so A1a-ii gets 00000001, level 3 and the
                // full slash-joined path.
                Assert.Equal("00000001:3:A/A1/A1a/A1a-ii", Column(db, "code || ':' || lvl || ':' || path_name", "id=7"));
            }
        }

        [Fact]
        public void UpdateTreeNodeAutoCodeFollowsTheOrder()
        {
            using (TestDatabase db = TreeDb())
            {
                db.Exec("update node set seq = 50 where id = 6");
                // Codes use one digit per level counted from 1, and levels start at 1. Top nodes
                // with parent 0 are ordered by seq, then id: B at seq 50 precedes A at 100, so B
                // gets 1 and A gets 2. A's children get 21 and 22, and deeper codes extend their
                // parent's code.
                ComEntitySQLite.UpdateTreeNodeAutoCodeAndAssistInfo("node", "id", "id", "parent_id", "code", "lvl", null, "seq, id", 0, 1, null, db.Conn);
                Assert.Equal("2,21,211,2111,22,1", Column(db, "code"));
                Assert.Equal("1,2,3,4,2,1", Column(db, "lvl"));
                db.Exec("update node set parent_id = null where parent_id = 0; update node set seq = 300 where id = 6");
                // The top parents are now null, and null is passed in place of 0. With B moved to
                // seq 300, A becomes 1, B becomes 2, and A's subtree codes follow.
                ComEntitySQLite.UpdateTreeNodeAutoCodeAndAssistInfo("node", "id", "id", "parent_id", "code", "lvl", null, "seq, id", null, 1, null, db.Conn);
                Assert.Equal("1,11,111,1111,12,2", Column(db, "code"));
            }
        }
    }
}
