/*
 * Holds a server's IP address, port, IPv4 flag and WebSocket address.
 */
using UnityEngine;
using System.Net;

public class ServerAddressInfo
{
    public IPAddress IP_Address;
    public int Port;
    public bool IsIPv4;

    public string Address_WebSocket;
}
