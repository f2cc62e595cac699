/*
 * Lists eight body-region names used to identify triggers.
 */
using System.Net.Sockets;
using UnityEngine;

public enum TriggerName
{
    head,
    hand,
    face,
    breast,
    tummy,
    waist,
    leg,
    arm,
}
