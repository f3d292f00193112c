/*
 * Names the standby states a camera passes through, including the switching steps between idle and
 * standby and an unconnected state, and holds the current one.
 */
namespace WebCamDriver.Models.States
{
    public class Standby
    {
        public enum Status
        {
            /// <summary>待機中</summary>
            Idle,
            /// <summary>スタンバイ切換中</summary>
            SwitchStandby,
            /// <summary>スタンバイ</summary>
            Standby,
            /// <summary>スタンバイ解除中</summary>
            SwitchIdle,
            /// <summary>未接続</summary>
            Unconnected,
        }
        /// <summary>スタンバイ状態</summary>
        public Status StandbyStatus { get; set; }
    }
}
