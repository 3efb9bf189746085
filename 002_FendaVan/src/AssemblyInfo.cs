using System.Runtime.CompilerServices;

// MainSystem (009) checks its own JSON-RPC calls with the web layer's filter (RpcAuthFilterBase).
[assembly: InternalsVisibleTo("Quasalia.MainSystem")]
