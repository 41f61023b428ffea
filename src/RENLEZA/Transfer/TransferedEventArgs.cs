/*
 * Carries the TeamPoint value of the sale reply to Transfered subscribers; it is set once in the
 * constructor.
 */
using System;

namespace RENLEZA.Transfer
{
    /// <summary>
    /// 移籍が終わった時のイベントデータ
    /// </summary>
    public class TransferedEventArgs : EventArgs
    {
        /// <summary>
        /// 移籍後のチームポイント
        /// </summary>
        public int TeamPoint { get; private set; }

        public TransferedEventArgs(int teamPoint)
        {
            TeamPoint = teamPoint;
        }
    }
}
