using System;
using System.Linq;

namespace Pritatro.Common.Communication.CommunicationManager
{
    /// <summary>
    /// Makes the device object of a found radio. Each factory serves the product IDs in its
    /// PIDList.
    /// </summary>
    public abstract class DeviceFactoryBase
    {
        protected readonly ICommunicationManager CommunicationManager;
        protected readonly ICommunicationPipeFactory CommunicationPipeFactory;
        protected readonly ISequenceManagerFactory SequenceManagerFactory;

        protected string[] PIDList = new string[0];

        protected DeviceFactoryBase(ICommunicationManager communicationManager, ICommunicationPipeFactory communicationPipeFactory, ISequenceManagerFactory sequenceManagerFactory)
        {
            CommunicationManager = communicationManager;
            CommunicationPipeFactory = communicationPipeFactory;
            SequenceManagerFactory = sequenceManagerFactory;
        }

        /// <summary>
        /// Whether this factory serves the radio's product ID.
        /// </summary>
        public bool Supports(IRadioProfile hwProfile)
        {
            return hwProfile != null && PIDList.Contains(hwProfile.PID, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Makes the device object of the radio, or returns null when this factory does not serve
        /// it or cannot make it.
        /// </summary>
        public ITorlalioDevice Create(IRadioProfile hwProfile)
        {
            ITorlalioDevice radio;
            if (Supports(hwProfile) && CreateRadio(out radio, hwProfile))
            {
                return radio;
            }
            return null;
        }

        protected abstract bool CreateRadio(out ITorlalioDevice radio, IRadioProfile hwProfile);
    }

    /// <summary>
    /// Opens the links (USB, serial, TCP, OTAP) to real radios.
    /// </summary>
    public interface ICommunicationPipeFactory
    {
    }

    /// <summary>
    /// Makes the protocol sequence managers of real radios.
    /// </summary>
    public interface ISequenceManagerFactory
    {
    }
}
