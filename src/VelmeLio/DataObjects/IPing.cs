/*
 * Declares Ping, which takes an origin Cell and a callback that accepts a PingResponse.
 */
using VelmeLio.ExplorationGame;
using System;
using UnityEngine;

namespace VelmeLio.DataObjects
{
    public interface IPing
    {
        void Ping(Cell origin, Action<PingResponse> onRespond);
    }
}
