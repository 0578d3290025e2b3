/*
 * Declares the dispatch-only event interface that COM clients implement to receive the five
 * notifications JabraComObject raises; each DispId identifies one event to the client's sink.
 */
using System;
using System.Runtime.InteropServices;

namespace JabraComComponent
{
    [ComVisible(true)]
    [GuidAttribute("682E159E-DAD1-4820-A239-B4E81C1845CC")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IJabraComEvents
    {
        [DispId(0x1)]
        void ShutdownEvent(bool serverIsShuttingDown);

        [DispId(0x2)]
        void AttachedEvent(Object device);

        [DispId(0x3)]
        void DetachedEvent(Object device);

        [DispId(0x4)]
        void ButtonEvent(Object device, int button, bool value);

        [DispId(0x5)]
        void StateEvent(Object device, int state, bool value);
    }
}
