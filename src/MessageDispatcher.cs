/*
 * Queues messages by integer id and later passes each payload string to the handler registered for
 * that id, in arrival order. The lazily created singleton holds a map with one handler per id and
 * a FIFO of MsgPacket holders. Dispacher only enqueues. Update removes at most one packet per call
 * and runs its handler on the caller's thread, which NetworkManager does once per frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MessageDispatcher {
    private static MessageDispatcher instance = null;
    private Dictionary<int,Action<string>> messageHandlerDic = new Dictionary<int, Action<string>>();
    private Queue<MsgPacket> packetQueue=new Queue<MsgPacket>();
    private MessageDispatcher()
    {

    }
    public static MessageDispatcher Instance {
        get {
            if (instance == null)
            {
                instance = new MessageDispatcher();
            }
            return instance; 
        }
    }

    /**
     * Register a handler to a message
     */
    public bool RegisterHandler(int msgId, Action<string> handler) 
    {
        // Assignment replaces any earlier handler for the same id, and the method always returns
        // true.
        messageHandlerDic[msgId] = handler;
        return true;
    }

    public bool RegisterHandler(Protocal msgId, Action<string> handler)
    {
        return RegisterHandler((int)msgId, handler);
    }

    public bool UnregisterHandler(Protocal msgId)
    {
        return UnregisterHandler((int)msgId);
    }

    /**
     * Remove register
     */
    public bool UnregisterHandler(int msgId) {
        return messageHandlerDic.Remove(msgId);
    }
    /**
     * Handle a message
     */
    public void Dispacher(int msgId,string packet){
        packetQueue.Enqueue(new MsgPacket(msgId,packet));
    }

    public void Update(){
        if(packetQueue.Count>0){
            MsgPacket pack=packetQueue.Dequeue();
            int msgId=pack.msgId;
            string msg=pack.packet;
            // A packet whose id has no handler, or has a null handler, has already been dequeued
            // and is dropped.
            if (messageHandlerDic.ContainsKey(msgId)){
                Action<string> action=messageHandlerDic[msgId];
                if(action!=null){
                    action(msg);
                }
            }
        }
    }
}
public class MsgPacket{
    public int msgId;
    public string packet;
    public MsgPacket(int msgId,string packet){
        this.msgId=msgId;
	    this.packet=packet;
    }
}
