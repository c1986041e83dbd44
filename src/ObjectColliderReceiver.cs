using UnityEngine;

/// <summary>
/// Specifics for objects have to do with colliders
/// </summary>
public interface ObjectColliderReceiver {
  /// <summary>
  /// When a collider of another object has made contact and entered the object's collider
  /// 
  /// </summary>
  /// <param name="collidedObject">Collided object.</param>
  void ContactMade(GameObject collidedObject);

  /// <summary>
  /// When a collider of another object stays in contact with the object's collider
  /// </summary>
  void ContactStay(GameObject collidedObject);

  /// <summary>
  /// When a collider of another object leaves the object's collider
  /// </summary>
  /// <param name="collidedObject"></param>
  void ContactRemoved (GameObject collidedObject);
}
