/*
 * Keeps a journal of file copies and deletions so they can later be made final or undone. Copy and
 * Delete change the disk at once, but any file they would destroy is first renamed to a Temp$ name
 * in its own directory and recorded in an ActionData entry in m_list. Commit deletes those saved
 * files, and Rollback walks the journal backwards, removing copied targets and renaming saved
 * files back.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using System.IO;

namespace Microsoft.Common
{
    /// <summary>
    /// FileTransaction类的管理器
    /// 使用说明:
    /// FileTransaction _transaction = new FileTransaction();
    /// _transaction.Copy(originFileName,targetFileName);
    /// _transaction.Copy(originFileName2,targetFileName2);
    /// _transaction.Delete(deleteFileName)
    /// 调用Commit()方法完成操作
    ///_transaction.Commit();
    ///_transaction.Rollback();//回滚操作
    /// </summary>
    public class FileTransaction
    {
        /// <summary>
        /// Journal of performed steps in call order; Rollback relies on this order, and nothing
        /// removes entries, so every later Commit or Rollback sees all of them.
        /// </summary>
        private List<ActionData> m_list = new List<ActionData>();

        /// <summary>
        /// 文件的Copy操作,如果拷贝的文件目标中已经存在
        /// 操作将先将其目标文件重命,然后在执行新的覆盖
        /// </summary>
        /// <param name="_sourceFileName">源文件名称</param>
        /// <param name="_targetFlieName">目标文件名称</param>
        public void Copy(string _sourceFileName, string _targetFlieName)
        {
            // The existing target is renamed aside before copying because File.Copy without an
            // overwrite flag throws when the target exists; the aside name is Temp$ plus the
            // GUID's 32 hex digits, in the target's directory.
            ActionData _action = new ActionData();
            _action.SourceFileName = _sourceFileName;
            _action.TargetFileName = _targetFlieName;
            _action.Action = "copy";
            bool _exist = false;
            if (File.Exists(_targetFlieName))
            {
                //先删除
                string _tempName = Path.Combine(Path.GetDirectoryName(_targetFlieName), "Temp$" + Guid.NewGuid().ToString().Replace("-", ""));
                FileSystem.Rename(_targetFlieName, _tempName);
                _action.TempFileName = _tempName;
                // When a target existed, the entry is logged before File.Copy runs, so if the copy
                // throws, Rollback can still rename the saved file back; with no prior target the
                // entry is added only after a successful copy and keeps a null TempFileName.
                m_list.Add(_action);
                _exist = true;
            }
            File.Copy(_sourceFileName, _targetFlieName);
            if (!_exist)
            { m_list.Add(_action); }
        }

        /// <summary>
        /// 删除动作
        /// </summary>
        /// <param name="_sourceFileName"></param>
        public void Delete(string _sourceFileName)
        {
            ActionData _action = new ActionData();
            _action.SourceFileName = _sourceFileName;
            _action.Action = "delete";
            // The file is not deleted yet but renamed beside itself, so Rollback can restore it;
            // only Commit removes it for good.
            string _tempName = Path.Combine(Path.GetDirectoryName(_sourceFileName), "Temp$" + Guid.NewGuid().ToString().Replace("-", ""));
            FileSystem.Rename(_sourceFileName, _tempName);
            _action.TempFileName = _tempName;
            m_list.Add(_action);
        }

        /// <summary>
        /// 删除零时文件,如果处于删除模式,将执行正式的删除文件的动作
        /// </summary>
        public void Commit()
        {
            foreach (ActionData _action in m_list)
            {
                if (_action.Action == "copy")
                {
                    // Copy entries that overwrote nothing carry a null TempFileName, and
                    // File.Exists(null) returns false, so they are skipped.
                    if (File.Exists(_action.TempFileName))
                    {
                        File.Delete(_action.TempFileName);
                    }
                }
                else if (_action.Action == "delete")
                {
                    // File.Delete does not throw when the named file does not exist.
                    File.Delete(_action.TempFileName);
                }
            }
        }

        /// <summary>
        /// 回滚
        /// </summary>
        public void Rollback()
        {
            // Undo runs newest first so repeated operations on one path unwind correctly: copying
            // A and then B over an existing T saves the original as temp1 and A's copy as temp2;
            // going backwards puts temp2 back on T, then deletes it and puts temp1 back, leaving
            // the original T.
            for (int i = m_list.Count - 1; i >= 0; i--)
            {
                ActionData _action = m_list[i];
                if (_action.Action == "copy")
                {
                    if (File.Exists(_action.TargetFileName))
                    {
                        File.Delete(_action.TargetFileName);
                    }
                    if (_action.TempFileName != null && File.Exists(_action.TempFileName))
                    {
                        FileSystem.Rename(_action.TempFileName, _action.TargetFileName);
                    }
                }
                else if (_action.Action == "delete")
                {
                    FileSystem.Rename(_action.TempFileName, _action.SourceFileName);
                }
            }
        }

    }

    /// <summary>
    /// 数据转移资源的日记
    /// </summary>
    class ActionData
    {
        public string SourceFileName
        {
            set
            {
                m_sourceFileName = value;
            }
            get
            {
                return m_sourceFileName;
            }
        }
        public string TargetFileName
        {
            set
            {
                m_targetFileName = value;
            }
            get
            {
                return m_targetFileName;
            }
        }

        /// <summary>
        /// Aside name holding the displaced target of a copy or the file being deleted; null for a
        /// copy that overwrote nothing.
        /// </summary>
        public string TempFileName
        {
            set
            {
                m_tempFileName = value;
            }
            get
            {
                return m_tempFileName;
            }
        }

        /// <summary>
        /// Either "copy" or "delete"; Commit and Rollback compare it with these exact lowercase
        /// strings.
        /// </summary>
        public string Action
        {
            set
            {
                m_action = value;
            }
            get
            {
                return m_action;
            }
        }


        private string m_sourceFileName = null;
        private string m_targetFileName = null;
        private string m_tempFileName = null;
        private string m_action = null;
    }
}
