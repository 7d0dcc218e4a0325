/*
 * Collects chat messages pushed from the server into a RingBuffer created with Limit, and raises
 * OnNewMessage for each one whose Id has not been seen before. Outgoing text goes through the
 * ChatClient given to SetChatInterface. isPrevLogGet turns true once the first notification after
 * that call arrives.
 */
using System;
using System.Collections.Generic;
using Online.RPC;
using Chat.RpcDefine;

namespace Chat
{
    public class ChatClientLogic
    {
        public static readonly int Limit = 100;
        
        public readonly HashSet<long> recieved = new HashSet<long>();

        public System.Action<ChatMessage> OnNewMessage = _ => { };
        
        private RingBuffer<ChatMessage> buffer;
        private ChatClient client;

        private bool m_PrevLogGet = false;
        public bool isPrevLogGet { get { return this.m_PrevLogGet; }}

        public ChatClientLogic()
        {
            this.buffer = new RingBuffer<ChatMessage>(Limit);
        }

        public void Send(string message)
        {
            // Text sent before SetChatInterface has been called is dropped without notice.
            if (this.client == null) { return; }
            this.client.ChatSend(message);
        }

        /// <summary>
        /// 送信先のチャットインターフェースを設定する
        /// </summary>
        /// <param name="client"></param>
        public void SetChatInterface(ChatClient client)
        {
            this.client = client;
            this.m_PrevLogGet = false;
        }

        public ChatMessage[] Messages()
        {
            return this.buffer.Get();
        }

        /// <summary>
        /// サーバーから送られてくる受信メッセージ
        /// </summary>
        /// <param name="messages"></param>
        public void OnChatNotify(ChatMessage[] messages)
        {
            foreach (var msg in messages)
            {
                // HashSet.Add returns false for an Id already recorded, so a repeated message is
                // neither buffered nor announced again.
                if (!this.recieved.Add(msg.Id)) {
                    continue;
                }
                this.buffer.Add(msg);
                this.OnNewMessage(msg);
            }
            // Set even when the array is empty or holds only duplicates.
            this.m_PrevLogGet = true;
        }
    }
}
