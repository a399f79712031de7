/*
 * Abstract base class with only a protected, empty constructor, so it holds no shared state.
 */
using System.Net.Security;
using BetfairAPI.Esa.types;
using Newtonsoft.Json;

namespace BetfairAPI.Esa.Stream {
    public abstract class EsaTaskBase {

        protected EsaTaskBase() {

        }
    }

}
