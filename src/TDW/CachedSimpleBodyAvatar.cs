/*
 * Caches an avatar that can switch between simple body shapes, giving each shape's visible body
 * its own cached object that shares the avatar's segmentation color. It switches the avatar
 * through every body type in turn and then restores the type it started with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TDW
{
    public class CachedSimpleBodyAvatar : CachedSingleBodyAvatar
    {
        private readonly SimpleBodyAvatar avatar;
        public SimpleBodyAvatar.SimpleBodyType visible_body => avatar.bodyType;

        private readonly SimpleBodyAvatar.SimpleBodyType initialBody;
        private readonly Dictionary<SimpleBodyAvatar.SimpleBodyType, CachedObject> bodies = new Dictionary<SimpleBodyAvatar.SimpleBodyType, CachedObject>();

        public CachedSimpleBodyAvatar(AvatarBase obj, int id, string avatarID) : base(obj, id, avatarID)
        {
            avatar = (SimpleBodyAvatar) obj;
            SimpleBodyAvatar.SimpleBodyType startBody = avatar.bodyType;
            // Seeded with the avatar id so the per-body ids repeat across runs.
            System.Random rng = new System.Random(id);
            foreach (SimpleBodyAvatar.SimpleBodyType bodyType in Enum.GetValues(typeof(SimpleBodyAvatar.SimpleBodyType)).Cast<SimpleBodyAvatar.SimpleBodyType>())
            {
                avatar.SetBody(bodyType);
                // VisibleBody is read right after SetBody, so it is the body for the current
                // bodyType.
                bodies.Add(bodyType, new CachedObject(avatar.VisibleBody, rng.Next(), color, CATEGORY));
            }

            // Restores the body that was visible before the loop switched through all types.
            avatar.SetBody(startBody);
        }
    }
}
