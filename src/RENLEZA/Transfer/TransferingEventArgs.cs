/*
 * Carries the players about to be sold, as returned by Model.GetSelectedPlayers, to Transfering
 * subscribers before the request is sent.
 */
using System;

namespace RENLEZA.Transfer
{
    /// <summary>
    /// 移籍の通信を始める時のイベントデータ
    /// </summary>
    public class TransferingEventArgs : EventArgs
    {
        /// <summary>
        /// 移籍させる選手
        /// </summary>
        public Network.UserPlayerData[] UserPlayers { get; private set; }

        public TransferingEventArgs(Network.UserPlayerData[] userPlayers)
        {
            UserPlayers = userPlayers;
        }
    }
}
