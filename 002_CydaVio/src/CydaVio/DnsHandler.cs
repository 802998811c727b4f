/*
 * Wraps native packet-manager and tunnel-device pointers; clearContextCache forwards to the packet
 * manager and returns its integer result unchanged.
 */
using System;

namespace CydaVio;

public class DnsHandler
{
	private unsafe _PktMgrCtx* pkt_mgr;

	private unsafe _PktDevice* pkt_tun_dev;

	public unsafe DnsHandler(_PktMgrCtx* pkt_mgr, _PktDevice* pkt_tun_dev)
	{
		this.pkt_mgr = pkt_mgr;
		this.pkt_tun_dev = pkt_tun_dev;
	}

	public unsafe int clearContextCache()
	{
		int result = Module1.PktMgr_ClearContextCache(pkt_mgr);
		GC.KeepAlive(this);
		return result;
	}
}
