// Stand-in for Fungus.Block (Fungus): runs its command list in order, each command choosing where to go on; a command
// that does not continue at once is waited for a frame at a time, and a jump back (a loop) waits one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    public class Block : MonoBehaviour
    {
        [SerializeField]
        protected List<Command> commandList = new List<Command>();

        private int m_jumpToCommandIndex = -1;
        private bool m_executing;

        public virtual List<Command> CommandList => commandList;

        /// Where the running command continues; set through Command.Continue.
        public virtual int JumpToCommandIndex
        {
            set { m_jumpToCommandIndex = value; }
        }

        public virtual bool IsExecuting()
        {
            return m_executing;
        }

        /// Runs the block as a coroutine of this object; false if it is already running.
        public virtual bool StartExecution()
        {
            if (m_executing)
            {
                return false;
            }
            StartCoroutine(Execute());
            return true;
        }

        public virtual IEnumerator Execute(int commandIndex = 0, Action onComplete = null)
        {
            m_executing = true;
            UpdateIndentLevels();
            int i = commandIndex;
            while (i >= 0 && i < commandList.Count)
            {
                Command command = commandList[i];
                if (command == null || !command.enabled)
                {
                    i++;
                    continue;
                }
                m_jumpToCommandIndex = -1;
                command.OnEnter();
                while (m_jumpToCommandIndex == -1)
                {
                    yield return null;
                }
                int next = m_jumpToCommandIndex;
                if (next <= i)
                {
                    yield return null;
                }
                i = next;
            }
            m_executing = false;
            onComplete?.Invoke();
        }

        /// Gives each command its index, this block, and its indent (one more inside each While, back at its End).
        public virtual void UpdateIndentLevels()
        {
            int level = 0;
            for (int i = 0; i < commandList.Count; i++)
            {
                Command command = commandList[i];
                if (command == null)
                {
                    continue;
                }
                command.CommandIndex = i;
                command.ParentBlock = this;
                if (command.CloseBlock())
                {
                    level = Math.Max(0, level - 1);
                }
                command.IndentLevel = level;
                if (command.OpenBlock())
                {
                    level++;
                }
            }
        }
    }
}
