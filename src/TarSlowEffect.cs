/*
 * An Effect subclass with an empty body that inherits all its behaviour.
 */
using UnityEngine;

public class TarSlowEffect : Effect {

}
