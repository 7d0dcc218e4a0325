/*
 * Send ignores its message, and OnNewMessage starts as an empty delegate so invoking it needs no
 * null check.
 */
using System;

using UnityEngine;

public class ChatClientLogic
{
	public Action<ChatMessage> OnNewMessage = delegate (ChatMessage c) {};

	public void Send(string message)
	{
	}
}

public class ChatMessage
{
}
