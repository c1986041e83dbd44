/*
 * Lets an object receive damage together with the GameObject that caused it.
 */
using UnityEngine;

public interface IDamageReceiver
{
  void TakeDamage(float damage, GameObject caused);
}
