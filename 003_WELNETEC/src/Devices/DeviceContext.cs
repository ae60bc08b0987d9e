/*
 * Wraps a device so that database access, logging and thread-queue lookup all go through that
 * device, and hands out a proxy object created for this instance. Task subclasses use it to reach
 * the device and its database without holding their own references.
 */
using System;
using System.Data.Linq;
using System.Transactions;
using WELNETEC;
using WELNETEC.Threading;
using WELNETEC.DataAccessLayer;
using WELNETEC.DebugTools;
using NeoLinq;
using Solrovia.Unison.Abstractions.Enums;


namespace WELNETEC.Devices
{
    public class DeviceContext<T> : MarshalByRefObject, ISupportsLocalThread where T:BaseDevice
    {
        private T m_pDevice;
        private DeviceContext<T> m_pProxy;

        public DeviceContext(T pDevice)
        {
            m_pDevice = pDevice;
            // The proxy is built once, here in the constructor, and every later GetThreadProxy
            // call returns that same object.
            m_pProxy = (DeviceContext<T>)ThreadProxy.NewInstance(this);
        }

        public T Device
        {
            get
            {
                return m_pDevice;
            }
        }

        public WELNETEC4Main MainDB
        {
            get
            {
                return Device.MainDB;
            }
        }

        public virtual void DebugLog(string strMessage, DebugLevel eLevel)
        {
            m_pDevice.DebugLog(strMessage, eLevel);
        }

        public ThreadQueue GetThreadQueue()
        {
            return m_pDevice.GetThreadQueue();
        }

        public object GetThreadProxy()
        {
            return this.m_pProxy;
        }
    }
}
