// Stand-in for EB.Sparx's API client: requests to the game server, answered on a later frame.
using System;
using System.Collections;

namespace EB.Sparx
{
	public class Request
	{
		public readonly string method, url;
		public readonly Hashtable data = new Hashtable();

		public Request(string method, string url)
		{
			this.method = method;
			this.url = url;
		}

		public void AddData(string key, object value) { data[key] = value; }
	}

	public class Response
	{
		public readonly object result;
		public readonly object error;

		public Response(object result, object error)
		{
			this.result = result;
			this.error = error;
		}

		public bool sucessful { get { return error == null; } }
		public Hashtable hashtable { get { return result as Hashtable; } }
		public ArrayList arrayList { get { return result as ArrayList; } }
	}

	public class ApiEndPoint
	{
		public Request Get(string path) { return new Request("GET", path); }

		public Request Post(string path) { return new Request("POST", path); }

		public void Service(Request request, Action<Response> cb)
		{
			Coroutines.NextFrame(() => cb(GameServer.Instance.Handle(request)));
		}
	}

	public static class Nonce
	{
		public static string Generate() { return Guid.NewGuid().ToString("N"); }
	}
}
