/*
 * Exposes a static, publicly assignable delegate that passes a power producer package to
 * listeners.
 */
using System;
using Source.EventManagement.Models;

namespace Source.EventManagement
{
    public static class PowerEvents
    {
        public static Action<PowerProducerEntityPackage> OnProducerChanged;
    }
}
