/*
 * Turns protobuf messages into length-prefixed byte arrays and back. Encode writes the message
 * with a varint size prefix, and Decode reads that prefix and parses the bytes after it with
 * Message.Parser.
 */
using System;
using System.IO;
using Google.Protobuf;
using UnityEngine;

public class ProtobufEncoding
{
	public ProtobufEncoding ()
	{
	}
	
	// encodes a message into a byte array
	public static byte[] Encode(IMessage msg)
	{
		using (MemoryStream ms = new MemoryStream()) {
			CodedOutputStream codedOutput = new CodedOutputStream(ms);
			codedOutput.WriteMessage(msg);
			codedOutput.Flush();
			return ms.ToArray();
		}
	}
	
	// decodes a message from a byte array
	public static IMessage Decode(byte[] msg)
	{	
		IMessage iMsg = null;
		CodedInputStream codedInput = new CodedInputStream(msg);
		int dataLen = (int)codedInput.ReadRawVarint32();
		
		// If the prefix claims more bytes than remain, or parsing throws, the error is logged and
		// null is returned.
		if (dataLen <= msg.Length - codedInput.Position)
		{
			try
			{
				byte[] data = codedInput.ReadRawBytes(dataLen);			
				iMsg = Message.Parser.ParseFrom(data);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.Log(e.Message);
			}
		}
		else
		{
			UnityEngine.Debug.LogError("网络数据读取不完整，丢包了？");
		}
		
		return iMsg;
	}
}
