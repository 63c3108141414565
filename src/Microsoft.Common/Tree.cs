/*
 * Turns a self-referencing table or list, where each row holds its own key and its parent's key,
 * into an in-memory tree of TreeNodeEx objects and reads it back in tree order. The two private
 * converters index every row by its trimmed key string in a Hashtable, link each node under its
 * parent, and optionally collect the nodes that hang under a given top value. The public methods
 * then walk those nodes depth-first to produce sorted DataTables, flat node lists, quoted id
 * strings or dot-separated paths. GetPathTable goes the other way, climbing from a row to its root
 * through repeated table selects. Some methods write into the caller's data: a level column or a
 * GroupIndex column is added to the source table and filled in its rows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections;

namespace Microsoft.Common
{
    /// <summary>
    /// One tree node: Tag holds the source row or list item, Parent points up and Nodes points
    /// down. The converters below always set Nodes to a new empty list. The traversal methods
    /// enumerate Nodes without a null check, so a node built elsewhere needs a list too.
    /// </summary>
    public class TreeNodeEx
    {
        private int _Pointer;
        /// <summary>
        /// 指针号
        /// </summary>
        public int Pointer
        {
            get { return _Pointer; }
            set { _Pointer = value; }
        }

        private Object _Tag;
        /// <summary>
        /// 一般用于保存DataRow
        /// </summary>
        public object Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }

        private TreeNodeEx _Parent;
        /// <summary>
        /// 父节点
        /// </summary>
        public TreeNodeEx Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        private List<TreeNodeEx> _Nodes;
        /// <summary>
        /// 子节点集合
        /// </summary>
        public List<TreeNodeEx> Nodes
        {
            get { return _Nodes; }
            set { _Nodes = value; }
        }
    }

    /// <summary>
    /// 树表辅助列的取值方式
    /// </summary>
    public enum TreeTableValueType
    {
        /// <summary>
        /// 常量:Value 直接写入 DesColumn
        /// </summary>
        Constant,
        /// <summary>
        /// 连接:Value 为来源列,节点的 DesColumn = 父节点的 DesColumn + Tag + 本节点 Value 列的值
        /// </summary>
        Join
    }

    /// <summary>
    /// 便利排序助手数据
    /// </summary>
    public class TreeTableAssistInfo
    {
        private string _DesColumn;
        /// <summary>
        /// 添加列
        /// </summary>
        public string DesColumn
        {
            get { return _DesColumn; }
            set { _DesColumn = value; }
        }

        private string _Value;
        /// <summary>
        /// 该节点值
        /// </summary>
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        private TreeTableValueType _ValueType;
        /// <summary>
        /// 值类型
        /// </summary>
        public TreeTableValueType ValueType
        {
            get { return _ValueType; }
            set { _ValueType = value; }
        }

        private string _Tag;
        public string Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }
    }

    /// <summary>
    /// 树表结构排序类
    /// </summary>
    public class Tree
    {
        /// <summary>
        /// 获取自关联表格下级别的table(包括自己)
        /// </summary>
        /// <param name="_primaryValue">主键值(PrimaryColumnName)</param>
        /// <param name="_dataView">数据集视图</param>
        /// <param name="_primaryColName">自关联表格 主键(一般是Id)</param>
        /// <param name="_parentColName">自关联表格 父级ID(一般是ParentId)</param>
        /// <returns></returns>
        public static DataTable GetChildTable(object _primaryValue, DataView _dataView, string _primaryColName, string _parentColName, bool _isIncludeSelf)
        {
            // Delegates at depth 0 with no level column, so the source rows are not written to.
            return GetChildTable(_primaryValue, _dataView, _primaryColName, _parentColName, 0, null, _isIncludeSelf);
        }

        /// <summary>
        /// 获取自关联表格下级别的table(包括自己)
        /// </summary>
        /// <param name="_primaryValue">主键值(PrimaryColumnName)</param>
        /// <param name="_dataView">数据集视图</param>
        /// <param name="_primaryColName">自关联表格 主键(一般是Id)</param>
        /// <param name="_parentColName">自关联表格 父级ID(一般是ParentId)</param>
        /// <returns></returns>
        public static DataTable GetChildTable(object _primaryValue, DataView _dataView, string _primaryColName, string _parentColName, string _levelColName, bool _isIncludeSelf)
        {
            // Adds the Int32 level column to the view's underlying table itself when it is
            // missing, so the caller's table keeps the extra column afterwards. The level values
            // are written into those source rows before they are copied into the result.
            if (_levelColName != null)
                if (!_dataView.Table.Columns.Contains(_levelColName))
                {
                    DataColumn dataLevelColumn = new DataColumn(_levelColName, typeof(Int32));
                    _dataView.Table.Columns.Add(dataLevelColumn);
                }

            return GetChildTable(_primaryValue, _dataView, _primaryColName, _parentColName, 0, _levelColName, _isIncludeSelf);
        }

        /// <summary>
        /// 获取自关联表格下级别的Ids字符串(包括自己)
        /// 获取的ID将一主键类型类型构造接口参数，适用于GetTable类的接口
        /// </summary>
        /// <param name="_primaryValue">主键值(PrimaryColumnName)</param>
        /// <param name="_dataView">数据集视图</param>
        /// <param name="_primaryColName">自关联表格 主键(一般是Id)</param>
        /// <param name="_parentColName">自关联表格 父级ID(一般是ParentId)</param>
        /// <returns></returns>
        public static string GetChildIds(object _primaryValue, DataView _dataView, string _primaryColName, string _parentColName, bool _isIncludeSelf)
        {
            // The key is passed in its string form, so a null _primaryValue throws
            // NullReferenceException here.
            DataTable subTable = GetChildTable(_primaryValue.ToString(), _dataView, _primaryColName, _parentColName, _isIncludeSelf);
            StringBuilder sb = new StringBuilder();
            foreach (DataRow subRow in subTable.Rows)
            {
                // Every key is quoted whatever its column type. After the leading comma is cut
                // below, rows 3, 7 and 8 give '3','7','8', and no rows give an empty string.
                sb.Append(",'" + subRow[_primaryColName].ToString() + "'");
            }
            string ids = sb.ToString();
            if (ids != "")
            {
                ids = ids.Substring(1);
            }
            return ids;
        }

        /// <summary>
        /// 获取自关联表格下级别的table(包括自己)
        /// pathTable 数据结构与 _dataView.Table.Clone()相同
        /// </summary>
        /// <param name="_primaryValue">主键值(PrimaryColumnName)</param>
        /// <param name="_dataView">数据集视图</param>
        /// <param name="_primaryColName">自关联表格 主键(一般是Id)</param>
        /// <param name="_parentColName">自关联表格 父级ID(一般是ParentId)</param>
        /// <returns></returns>
        public static DataTable GetPathTable(object _primaryValue, DataView _dataView, string _primaryColName, string _parentColName, bool _isIncludeSelf)
        {
            return GetPathTable(_primaryValue, _dataView, _primaryColName, _parentColName, _isIncludeSelf, null);
        }

        /// <summary>
        /// 获取自关联表格父级别的Ids字符串(包括自己)
        /// 获取的ID将一主键类型类型构造接口参数，适用于GetTable类的接口
        /// </summary>
        /// <param name="_primaryValue">主键值(PrimaryColumnName)</param>
        /// <param name="_dataView">数据集视图</param>
        /// <param name="_primaryColName">自关联表格 主键(一般是Id)</param>
        /// <param name="_parentColName">自关联表格 父级ID(一般是ParentId)</param>
        /// <returns></returns>
        public static string GetPathIds(object _primaryValue, DataView _dataView, string _primaryColName, string _parentColName, bool _isIncludeSelf)
        {
            // Rows arrive root first, so for node 9 under 5 under 1, with self included, the
            // result is '1','5','9'.
            DataTable pathTable = GetPathTable(_primaryValue.ToString(), _dataView, _primaryColName, _parentColName, _isIncludeSelf);
            string ids = "";
            foreach (DataRow subRow in pathTable.Rows)
            {
                ids += ",'" + subRow[_primaryColName].ToString() + "'";
            }
            if (ids != "")
            {
                ids = ids.Substring(1);
            }
            return ids;
        }

        /// <summary>
        /// 得到节点树(TreeNodeEx对象中的Tag中是主键所在的DataRow)
        /// </summary>
        /// <param name="_dataView">要排序的数据</param>
        /// <param name="_primaryColName">主键列名称</param>
        /// <param name="_parentColName">父级列名</param>
        /// <param name="_topValue">从那个节点开始开始排序</param>
        /// <returns>节点List</returns>
        public static List<TreeNodeEx> GetChildNodeTree(DataView _dataView, string _primaryColName, string _parentColName, Object _topValue)
        {
            List<TreeNodeEx> rs = new List<TreeNodeEx>();
            // Fills rs with the nodes whose parent value equals _topValue, ignoring case after
            // trimming, and each of them carries its full subtree built from the whole view. The
            // row for _topValue itself is normally not among them: with top 5, the roots are 5's
            // children.
            ConvertDataViewToNodeHashWithCascadeChildNodeList(_dataView, _primaryColName, _parentColName, _topValue, rs);
            return rs;
        }

        /// <summary>
        /// 得到排序LIST(树表结构按顺序)(TreeNodeEx对象中的Tag中是主键所在的DataRow)
        /// </summary>
        /// <param name="_dataView">要排序的数据</param>
        /// <param name="_primaryColName">主键列名称</param>
        /// <param name="_parentColName">父级列名</param>
        /// <param name="_topValue">从那个节点开始开始排序</param>
        /// <returns></returns>
        public static List<TreeNodeEx> GetChildNodeList(DataView _dataView, string _primaryColName, string _parentColName, Object _topValue)
        {
            List<TreeNodeEx> rs = GetChildNodeTree(_dataView, _primaryColName, _parentColName, _topValue);
            List<TreeNodeEx> toRs = new List<TreeNodeEx>();
            foreach (TreeNodeEx node in rs)
            {
                // A null level column means the rows are only listed, not written to. The order is
                // depth-first preorder, with each parent before its children.
                GetSortNodeList(toRs, node, null, 0);
            }

            return toRs;
        }

        /// <summary>
        /// 获取当前节点选中节点
        /// </summary>
        /// <param name="_node">获取那个节点下级所有节点,包括自己且没有没有相同的阶级别,比如孙结点不会让人出现在子节点列表中</param>
        /// <param name="_isIncludeSelf">是否包括自己节点</param>
        /// <returns></returns>
        public static List<TreeNodeEx> GetChildNoesList(TreeNodeEx _node, bool _isIncludeSelf)
        {
            List<TreeNodeEx> rs = new List<TreeNodeEx>();

            if (_isIncludeSelf)
            {
                rs.Add(_node);
            }

            // Descendants are added in preorder through AddChildNoesList, so a parent always comes
            // before its own children.
            foreach (TreeNodeEx childNode in _node.Nodes)
            {
                AddChildNoesList(childNode, rs);
            }
            return rs;
        }


        /// <summary>
        /// 获取当前节点选中节点Id字符串
        /// 格式：'1','2','3',...
        /// </summary>
        /// <param name="_node">获取那个节点下级所有节点,包括自己且没有没有相同的阶级别,比如孙结点不会让人出现在子节点列表中</param>
        /// <param name="_isIncludeSelf">是否包括自己节点</param>
        /// <param name="_primaryColName">节点值</param>
        /// <param name="_isNumericColumn">该值是否为数字，</param>
        /// <returns></returns>
        public static string GetIdsByNode(TreeNodeEx _node, string _primaryColName, bool _isIncludeSelf, bool _isNumericColumn)
        {
            List<TreeNodeEx> list = GetChildNoesList(_node, _isIncludeSelf);
            string rs = "";
            foreach (TreeNodeEx node in list)
            {
                // Tag must be a DataRow, as on nodes built from a DataView. Nodes from the list
                // converter carry other objects, and the indexer below then throws
                // NullReferenceException.
                DataRow row = node.Tag as DataRow;

                // Numeric keys are joined bare, as 1,2,3, while other keys are quoted, as
                // '1','2','3'.
                if (_isNumericColumn)
                {
                    rs += "," + row[_primaryColName].ToString();
                }
                else
                {
                    rs += ",'" + row[_primaryColName].ToString() + "'";
                }
            }

            if (rs != "")
            {
                rs = rs.Substring(1);
            }
            return rs;
        }

        /// <summary>
        /// 创建分级编号(用于排序)
        /// 注：位数的长度设置应比数据库存储的位数要小，
        /// 否则容易溢出，这明什么呢，偶个人动态编的比数据库小1位
        /// 这里不好动态的设置，因为加上后就长了，影响PATH长度，会发生溢出现象
        /// </summary> 
        /// <param name="_codeLength">根节点（默认顶级节点），返回被创建的代码的长度</param>
        public static void CreateGroupId(DataTable _dtNodes, string _byColumnName, int _codeLength, string _primaryColName, string _parentColName)
        {
            // The GroupIndex column is added to the caller's table once, and its values are
            // overwritten on every call.
            DataColumn column = new DataColumn("GroupIndex", typeof(String));
            if (!_dtNodes.Columns.Contains(column.ColumnName)) _dtNodes.Columns.Add(column);

            //计算GroupIndex
            String groupIndex;
            DataRow[] rowParents;
            foreach (DataRow dr in _dtNodes.Rows)
            {
                // The row's own code from Tool.ConvertToCode comes last, and each ancestor's code
                // is prepended in the loop below. A row under parent P under root R therefore ends
                // as code(R)+code(P)+code(row).
                groupIndex = Tool.ConvertToCode(dr[_byColumnName].ToString(), _codeLength);
                // Parents are found by converting each key to a string and comparing it with the
                // parent value as quoted text, which lets numeric and string keys use the same
                // filter.
                rowParents = _dtNodes.Select("Convert(" + _primaryColName + ", 'System.String')='" + dr[_parentColName].ToString() + "'");
                // Only the first match is followed. The loop ends only when the parent value
                // matches no row's key, so parent links must not form a cycle.
                while (rowParents.Length > 0)
                {
                    groupIndex = Tool.ConvertToCode(rowParents[0][_byColumnName].ToString(), _codeLength) + groupIndex;
                    rowParents = _dtNodes.Select("Convert(" + _primaryColName + ", 'System.String')='" + rowParents[0][_parentColName].ToString() + "'");
                }
                dr["GroupIndex"] = groupIndex;
            }
        }

        /// <summary>
        /// 按树结构顺序返回dr
        /// </summary>
        /// <param name="_dtNodes"></param>
        /// <param name="_byColumnName"></param>
        /// <param name="_codeLength"></param>
        /// <param name="_primaryColName"></param>
        /// <param name="_parentColName"></param>
        /// <param name="_filter"></param>
        /// <returns></returns>
        public static DataRow GetRowWidthGroupId(DataTable _dtNodes, string _byColumnName, int _codeLength, string _primaryColName, string _parentColName, string _filter)
        {
            // GroupIndex is rebuilt before the select, so _filter may refer to it. The filter must
            // match at least one row, since the first element is read without a check.
            CreateGroupId(_dtNodes, _byColumnName, _codeLength, _primaryColName, _parentColName);
            DataRow[] drs = _dtNodes.Select(_filter);

            return drs[0];
        }

        /// <summary>
        /// 排序树表结构
        /// 在这个方法中运用递归，先对根节点进行排序，例如如果是菜单，
        /// 先获取顶级，然后再获取顶级下的级别菜单，然后把它级别菜单排在一子菜单的后面，如果没有子菜单，那么后序的所有孙子级别都不会出现在AddNodes
        /// 通过队归AddNodes一个节点一个节点的添加(AddNodes)总共分为节点,子节点集合,孙子节点集合
        /// 顶级有父级节点和子节点集合，子节点有父级节点，与孙子节点集合,孙子节点有父级节点和子敬节点集合
        /// </summary>
        /// <returns></returns>
        public static DataTable SortTreeTable(DataView _dataView, string _primaryColName, string _parentColName, Object _topNodeTag)
        {
            // Roots are the rows whose parent value equals _topNodeTag, and rows not reachable
            // from those roots are left out of the result.
            List<TreeNodeEx> topNodes = GetChildNodeTree(_dataView, _primaryColName, _parentColName, _topNodeTag);
            // Clone copies only the schema, and AddNodes then imports each root followed by its
            // subtree in preorder.
            DataTable dtResult = _dataView.Table.Clone();
            foreach (TreeNodeEx n in topNodes)
            {
                AddNodes(n, dtResult);
            }
            return dtResult;
        }

        /// <summary>
        /// 排序树表结构(专门为树型结构)
        /// 在这个方法中运用递归，先对根节点进行排序，例如如果是菜单，
        /// 先获取顶级，然后再获取顶级下的级别菜单，然后把它级别菜单排在一子菜单的后面，如果没有子菜单，那么后序的所有孙子级别都不会出现在AddNodes
        /// 通过队归AddNodes一个节点一个节点的添加(AddNodes)总共分为节点,子节点集合,孙子节点集合
        /// 顶级有父级节点和子节点集合，子节点有父级节点，与孙子节点集合,孙子节点有父级节点和子敬节点集合
        /// </summary>
        /// <returns></returns>
        public static List<T> SortTreeList<T>(List<T> _list, string _primaryName, string _parentName, string _rootValue) where T : class
        {
            List<TreeNodeEx> rs = new List<TreeNodeEx>();
            // Builds the node index over the list items, reading key and parent through
            // Entity.GetProperty. It collects as roots the items whose parent equals _rootValue,
            // ignoring case.
            ConvertListToNodeHashWithCascadeChildNodeList<T>(_list, _primaryName, _parentName, _rootValue, rs);
            List<T> toRs = new List<T>();
            foreach (TreeNodeEx node in rs)
            {
                // Flattens each root in preorder, so the returned list holds the same item objects
                // in tree order, each parent before its children.
                GetSortNodeList<T>(toRs, node);
            }
            return toRs;
        }

        /// <summary>
        /// 给树表添加路径
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="_list">目标列表</param>
        /// <param name="_parentName">父级的属性名称</param>
        /// <param name="_pathTextName">路径的属性名称(路径是包括1.2.3)</param>
        /// <param name="_pathIdName">路径的属性名称(路径是包括1.2.3)</param>
        /// <param name="_referenceList">参考表</param>
        /// <param name="_rootValue"></param>
        public static void FillTreePath<T>(List<T> _list, string _parentName, string _pathTextName, string _pathIdName, List<TreeRowData> _referenceList, string _rootValue) where T : class
        {
            List<TreeNodeEx> rs = new List<TreeNodeEx>();
            // The reference list is indexed by its Id and ParentId members, and each item's parent
            // key is then looked up in that index.
            Hashtable nodeHash = ConvertListToNodeHashWithCascadeChildNodeList<TreeRowData>(_referenceList, "Id", "ParentId", _rootValue, rs);

            foreach (T item in _list)
            {
                Object obj = Entity.GetProperty(item, _parentName);
                if (obj == null)
                    continue;
                string parentId = obj.ToString();

                // Items with no parent value, or whose parent is absent from the reference list,
                // are left unchanged.
                if (!nodeHash.ContainsKey(parentId))
                    continue;
                StringBuilder pathText = null;
                StringBuilder pathId = null;
                // A null or empty property name switches that path off: its builder stays null and
                // nothing is written for it.
                if (!String.IsNullOrEmpty(_pathTextName))
                    pathText = new StringBuilder();
                if (!String.IsNullOrEmpty(_pathIdName))
                    pathId = new StringBuilder();

                // Climbs from the item's parent to the root, inserting each segment at the front,
                // so the path lists ancestors root first and ends with the parent rather than the
                // item itself. An item under 5, which sits under 1, gets the Id path 1.5.
                for (TreeNodeEx node = nodeHash[parentId] as TreeNodeEx; node != null; node = node.Parent)
                {
                    TreeRowData rowData = node.Tag as TreeRowData;
                    if (!String.IsNullOrEmpty(_pathTextName))
                        pathText.Insert(0, "." + rowData.Text);

                    if (!String.IsNullOrEmpty(_pathIdName))
                        pathId.Insert(0, "." + rowData.Id);
                }

                if (!String.IsNullOrEmpty(_pathTextName))
                {
                    string rsPath = pathText.ToString();
                    // Cuts the leading dot left by the first inserted segment.
                    if (!String.IsNullOrEmpty(rsPath))
                        rsPath = rsPath.Substring(1);
                    Entity.SetProperty(item, _pathTextName, rsPath);
                }

                if (!String.IsNullOrEmpty(_pathIdName))
                {
                    string rsPath = pathId.ToString();
                    if (!String.IsNullOrEmpty(rsPath))
                        rsPath = rsPath.Substring(1);
                    Entity.SetProperty(item, _pathIdName, rsPath);
                }
            }
        }

        /// <summary>
        /// 合并列表
        /// </summary>
        /// <param name="_srcList"></param>
        /// <param name="_attachmentList"></param>
        /// <returns></returns>
        public static List<TreeRowData> MergeTreeRowList(List<TreeRowData> _srcList, List<TreeRowData> _attachmentList)
        {
            // When either list is null the other is returned as is, which is null if both are.
            if (_srcList == null || _attachmentList == null)
                return _srcList == null ? _attachmentList : _srcList;

            foreach (TreeRowData item in _attachmentList)
            {
                // Appends into _srcList itself, so the caller's source list is changed, and the
                // returned reference is that same object.
                _srcList.Add(item);
            }

            return _srcList;
        }


        /// <summary>
        /// 得到节点
        /// </summary>
        /// <param name="_node"></param>
        /// <returns></returns>
        public static int GetNodeDeep(TreeNodeEx _node)
        {
            int deep = 0;
            // Counts ancestors, so a root is 0 and a grandchild of a root is 2.
            for (TreeNodeEx parentNode = _node.Parent; parentNode != null; parentNode = parentNode.Parent)
            {
                deep++;
            }
            return deep;
        }

        /// <summary>
        /// 获取自关联表格父级别的table(包括自己)
        /// </summary>
        /// <param name="_primaryValue">主键值(PrimaryColumnName)</param>
        /// <param name="_dataView">数据集视图</param>
        /// <param name="_primaryColName">自关联表格 主键(一般是Id)</param>
        /// <param name="_parentColName">自关联表格 父级ID(一般是ParentId)</param>
        /// <param name="_isIncludeSelf"></param>
        /// <param name="_dt">当前的pathTable</param>
        /// <returns></returns>
        private static DataTable GetPathTable(object _primaryValue, DataView _dataView, string _primaryColName, string _parentColName, bool _isIncludeSelf, DataTable _dt)
        {
            if (_dt == null)
                _dt = _dataView.Table.Clone();
            string filter = "";
            // String and Guid keys are compared as trimmed text in quotes, and for these a DBNull
            // parent value becomes an empty string through ToString. Other key types are compared
            // unquoted as numbers, and null or DBNull becomes an is null test.
            if (_dataView.Table.Columns[_primaryColName].DataType.Name == "String" || _dataView.Table.Columns[_primaryColName].DataType.Name == "Guid")
            {
                if (_primaryValue == null)
                {
                    filter = String.Format("trim(Convert({0}, 'System.String')) is null", _primaryColName);
                }
                else
                {

                    filter = String.Format("trim(Convert({0}, 'System.String'))='{1}'", _primaryColName, _primaryValue.ToString());
                }
            }
            else
            {
                filter = _primaryValue == null || _primaryValue == DBNull.Value ? String.Format("{0} is null", _primaryColName) : String.Format("{0}={1}", _primaryColName, _primaryValue.ToString());
            }

            // Selects on the view's underlying table, so the view's row filter has no effect on
            // the climb.
            DataRow[] rows = _dataView.Table.Select(filter);
            if (rows.Length > 0)
            {
                // Recursing to the parent before importing this row puts the rows in root-first
                // order, and ancestors are always included. The climb ends when no row has the
                // parent value as its key, so parent links must not form a cycle.
                GetPathTable(rows[0][_parentColName], _dataView, _primaryColName, _parentColName, true, _dt);
            }

            if ((rows.Length > 0) && (_isIncludeSelf == true))
            {
                _dt.ImportRow(rows[0]);
            }
            return _dt;
        }

        /// <summary>
        /// 获取自关联表格下级别的table(包括自己).忽略了DataView的Filter属性的设置值。
        /// </summary>
        /// <param name="_primaryValue">主键值(PrimaryColumnName)</param>
        /// <param name="_dataView">数据集视图</param>
        /// <param name="_primaryColName">自关联表格 主键(一般是Id)</param>
        /// <param name="_parentColName">自关联表格 父级ID(一般是ParentId)</param>
        /// <param name="_deep">当前的阶层层数, 表面字段</param>
        /// <returns></returns>
        private static DataTable GetChildTable(object _primaryValue, DataView _dataView, string _primaryColName, string _parentColName, int _deep, string _deepColName, bool _isIncludeSelf)
        {
            // Null becomes an empty key, which finds no self row because empty keys are never
            // indexed. The loop below then takes every row with an empty parent value, which means
            // the top-level rows and their subtrees.
            string rPrimaryValue = _primaryValue == null ? "" : _primaryValue.ToString().Trim();

            DataTable subTable = _dataView.Table.Clone();
            // Indexes every row of the view without collecting roots. Rows are read through the
            // view indexer, so the view's row filter and sort decide which rows exist and in which
            // order children are listed.
            Hashtable nodeHash = ConvertDataViewToNodeHashWithCascadeChildNodeList(_dataView, _primaryColName, _parentColName, null, null);

            TreeNodeEx subNode = (TreeNodeEx)nodeHash[rPrimaryValue];
            if (subNode != null && _isIncludeSelf)
            {
                DataRow row = subNode.Tag as DataRow;
                // Writes the level into the source row before ImportRow copies it, which is how
                // the copy carries the value. The starting row gets _deep, which is 0 from the
                // public overloads.
                if (!string.IsNullOrEmpty(_deepColName))
                    row[_deepColName] = _deep;
                subTable.ImportRow(row);
            }

            List<TreeNodeEx> queueNodes = new List<TreeNodeEx>();

            for (int i = 0; i < _dataView.Count; i++)
            {
                String primaryValue = _dataView[i].Row[_primaryColName].ToString().Trim();
                subNode = (TreeNodeEx)nodeHash[primaryValue];
                if (subNode == null) continue;

                DataRow row = subNode.Tag as DataRow;
                string cPrimaryValue = row[_primaryColName].ToString().Trim();
                string cParentValue = row[_parentColName].ToString().Trim();

                // Direct children are chosen by an exact, case-sensitive comparison of the trimmed
                // parent value with the requested key. Each child is then expanded depth-first,
                // one level deeper.
                if ((Table.IsEmpty(cPrimaryValue) && Table.IsEmpty(cParentValue)) || cParentValue.Equals(rPrimaryValue))
                {
                    GetSortNodeList(queueNodes, subNode, _deepColName, _deep + 1);
                }
            }

            foreach (TreeNodeEx node in queueNodes)
            {
                // Rows are imported only after the whole walk, so each copy already holds its
                // level value.
                subTable.ImportRow(node.Tag as DataRow);
            }
            GC.Collect();

            return subTable;
        }

        private static Hashtable ConvertDataViewToNodeHashWithCascadeChildNodeList(DataView _dataView, string _primaryColName, string _parentColName, Object _primaryValue, List<TreeNodeEx> _rs)
        {
            Hashtable rs = new Hashtable();

            // In the first pass, each row gets one node keyed by its trimmed key string. Rows with
            // an empty key get no entry, and Hashtable.Add throws ArgumentException on a repeated
            // key.
            for (int i = 0; i < _dataView.Count; i++)
            {
                DataRow row = _dataView[i].Row;
                TreeNodeEx subNode = new TreeNodeEx();
                subNode.Tag = row;
                subNode.Nodes = new List<TreeNodeEx>();
                string primaryValue = row[_primaryColName].ToString().Trim();
                if (!String.IsNullOrEmpty(primaryValue))
                    rs.Add(primaryValue, subNode);
            }

            // The second pass links each row under its parent when the parent key is indexed.
            // Children are appended in view order, and a row whose parent is absent stays
            // unlinked.
            for (int i = 0; i < _dataView.Count; i++)
            {
                DataRowView row = _dataView[i];
                string primaryValue = row[_primaryColName].ToString().Trim();
                string parentValue = row[_parentColName].ToString().Trim();
                if (String.IsNullOrEmpty(primaryValue)) continue;

                if (!String.IsNullOrEmpty(parentValue) && rs[parentValue] != null)
                {
                    TreeNodeEx parentNode = (TreeNodeEx)rs[parentValue];
                    TreeNodeEx subNode = (TreeNodeEx)rs[primaryValue];
                    subNode.Parent = parentNode;
                    parentNode.Nodes.Add(subNode);
                }
                if (_rs != null)
                {
                    // Root selection compares parent and top value ignoring case, while the index
                    // lookup above is case-sensitive. With a null top value, rows with an empty or
                    // null parent become roots. A row can be both linked under its parent and
                    // listed as a root.
                    string front = _primaryValue == null ? "" : _primaryValue.ToString().Trim();
                    bool empty = Table.IsEmpty(parentValue) && Table.IsEmpty(front);


                    if (parentValue.ToLower() == front.ToLower() || empty)
                        _rs.Add((TreeNodeEx)rs[primaryValue]);
                }
            }
            return rs;
        }

        private static Hashtable ConvertListToNodeHashWithCascadeChildNodeList<T>(List<T> _list, string _primaryColName, string _parentColName, Object _primaryValue, List<TreeNodeEx> _rs) where T : class
        {
            Hashtable rs = new Hashtable();
            for (int i = 0; i < _list.Count; i++)
            {
                T row = _list[i];
                TreeNodeEx subNode = new TreeNodeEx();
                subNode.Tag = row;
                subNode.Nodes = new List<TreeNodeEx>();

                Object obj = Entity.GetProperty(row, _primaryColName);
                if (obj != null && !String.IsNullOrEmpty(obj.ToString()))
                {
                    rs.Add(obj.ToString().Trim(), subNode);
                }
            }

            // Runs the same two passes as the DataView version, with key and parent read from the
            // items through Entity.GetProperty.
            for (int i = 0; i < _list.Count; i++)
            {
                T row = _list[i];

                Object objPar = Entity.GetProperty(row, _parentColName);
                String parentValue = objPar == null ? "" : objPar.ToString().Trim();
                Object objpri = Entity.GetProperty(row, _primaryColName);
                String primaryValue = objpri == null ? "" : objpri.ToString().Trim();

                if (!string.IsNullOrEmpty(parentValue) && rs[parentValue] != null)
                {
                    TreeNodeEx parentNode = (TreeNodeEx)rs[parentValue];
                    TreeNodeEx subNode = (TreeNodeEx)rs[primaryValue];
                    subNode.Parent = parentNode;
                    parentNode.Nodes.Add(subNode);
                }

                if (_rs != null)
                {
                    string front = _primaryValue == null ? "" : _primaryValue.ToString().Trim();
                    bool empty = Table.IsEmpty(parentValue) && Table.IsEmpty(front);

                    if (parentValue.ToLower() == front.ToLower() || empty)
                        _rs.Add((TreeNodeEx)rs[primaryValue]);
                }
            }

            return rs;
        }

        /// <summary>
        /// 排序树表结构
        /// </summary>
        /// <param name="_node"></param>
        /// <param name="_dtResult"></param>
        private static void AddNodes(TreeNodeEx _node, DataTable _dtResult)
        {
            // Imports the node's row before recursing into its children, giving preorder: a menu
            // entry is followed by all of its submenus before its next sibling.
            _dtResult.ImportRow(_node.Tag as DataRow);//先添加根节点

            if (_node.Nodes.Count != 0)//如果根节点有子节点，则对节点进行排序
            {
                foreach (TreeNodeEx n in _node.Nodes)//对每个子节点进行排序
                {
                    AddNodes(n, _dtResult);
                }
            }
        }

        /// <summary>
        /// 加进node到nodesList中
        /// </summary>
        /// <param name="_node"></param>
        /// <param name="_nodesList"></param>
        public static void AddChildNoesList(TreeNodeEx _node, List<TreeNodeEx> _nodesList)
        {
            _nodesList.Add(_node);

            foreach (TreeNodeEx childNode in _node.Nodes)
            {
                AddChildNoesList(childNode, _nodesList);
            }
        }

        /// <summary>
        /// Writes the level into each DataRow only when a column name is given, raising it by one
        /// per generation. The list receives the nodes in preorder.
        /// </summary>
        private static void GetSortNodeList(List<TreeNodeEx> _list, TreeNodeEx _node, string _deepColName, int _deep)
        {
            _list.Add(_node);
            if (!string.IsNullOrEmpty(_deepColName))
            {
                (_node.Tag as DataRow)[_deepColName] = _deep;
                _deep += 1;
            }
            foreach (TreeNodeEx n in _node.Nodes)
            {
                GetSortNodeList(_list, n, _deepColName, _deep);
            }
        }

        private static void GetSortNodeList<T>(List<T> _list, TreeNodeEx _node) where T : class
        {
            // The as cast gives null for a Tag not of type T, and that null is then added to the
            // list.
            _list.Add(_node.Tag as T);
            foreach (TreeNodeEx n in _node.Nodes)
            {
                GetSortNodeList<T>(_list, n);
            }
        }

    }
}
