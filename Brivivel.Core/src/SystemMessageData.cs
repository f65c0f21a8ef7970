/*
 * Serializable holder pairing a SystemMessageType with its text. Content defaults to an empty
 * string when only the type is given, and both properties can still be set after construction.
 */
using System;

namespace Brivivel.Core
{
	[Serializable]
	public sealed class SystemMessageData
	{
		private SystemMessageType messageType;

		public SystemMessageType MessageType
		{
			get { return messageType; }
			set { messageType = value; }
		}

		private string messageContent = string.Empty;

		public string MessageContent
		{
			get { return messageContent; }
			set { messageContent = value; }
		}

		public SystemMessageData(SystemMessageType messageType)
		{
			this.messageType = messageType;
		}

		public SystemMessageData(SystemMessageType messageType, string messageContent)
		{
			this.messageType = messageType;
			this.messageContent = messageContent;
		}
	}
}
