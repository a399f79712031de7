///  <summary>
///  heartbeat keeping the connection alive
/// </summary>
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BetfairAPI.Esa.types { 
  [DataContract]

  public class HeartbeatMessage : RequestMessage, IEquatable<HeartbeatMessage> { 
    /// <summary>
    /// Nulls go to the base constructor; Op and Id are assigned afterwards.
    /// </summary>
    public HeartbeatMessage(string Op = null, int? Id = null) : base(null, null) {
      this.Op = Op;
      this.Id = Id;
    }
    
    public override string ToString() {
      var sb = new StringBuilder();
      sb.Append("class HeartbeatMessage {\n");
      sb.Append("  Op: ").Append(Op).Append("\n");
      sb.Append("  Id: ").Append(Id).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
    public string ToJson() {
      return JsonConvert.SerializeObject(this);
    }

    public override bool Equals(object obj) {
      return this.Equals(obj as HeartbeatMessage);
    }

    public bool Equals(HeartbeatMessage other) {
      if (other == null)
        return false;

      // Each field matches when both are null or both hold equal values.
      return 
        (
          this.Op == other.Op ||
          this.Op != null &&
          this.Op.Equals(other.Op)
        ) && 
        (
          this.Id == other.Id ||
          this.Id != null &&
          this.Id.Equals(other.Id)
        );
    }

    public override int GetHashCode() {
      // Seed 41, multiplier 59. Null fields are skipped just as Equals treats them, so equal
      // messages hash alike; with both null the hash is 41. Overflow wraps in the default
      // unchecked context.
      int hash = 41;
      if (this.Op != null)
      hash = hash * 59 + this.Op.GetHashCode();
      if (this.Id != null)
      hash = hash * 59 + this.Id.GetHashCode();
      return hash;
    }

    }
}
