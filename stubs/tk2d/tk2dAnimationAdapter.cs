// Stand-in for tk2dAnimationAdapter: lets a Unity animation drive a sprite's color in tk2d; here it only sits on the object.
using System;
using UnityEngine;

public class tk2dAnimationAdapter : MonoBehaviour
{
}
