/*
 * General event payload made of an event kind plus either a text message or an arbitrary object,
 * all read-only after construction.
 */
using System;
using UnityEngine;

public class CommonEventArgs : EventArgs {

    public enum PelrovelEvent { Unknow, StatusChange, LanguageChange, MachineInfoUpdate, SelectedSpot, AnimateState };
    private PelrovelEvent eventType;
    private string message;
    private object obj;
    
    public CommonEventArgs(PelrovelEvent eventType, string message) { 
        this.eventType = eventType;
        this.message = message;
    }
    
    /// <summary>
    /// The message-only and object-only constructors set EventType to Unknow, and whichever of
    /// Message or Obj is not passed stays null.
    /// </summary>
    public CommonEventArgs(string message) {
        this.eventType = PelrovelEvent.Unknow;
        this.message = message;
    }

    public CommonEventArgs(object obj) {
        this.eventType = PelrovelEvent.Unknow;
        this.obj = obj;
    }

    public PelrovelEvent EventType {
        get {
            return eventType;
        }
    }

    public string Message {
        get {
            return message;
        }
    }

    public object Obj {
        get {
            return obj;
        }
    }
}
