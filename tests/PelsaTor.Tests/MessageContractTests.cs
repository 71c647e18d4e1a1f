/*
 * Serializes a request and a reply with XmlData and reads them back, checking that keys, tokens,
 * typed parameters, the result and the client id survive the wire format. No service is involved,
 * so this class sits outside the "service" collection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PelsaTor.Common;
using PelsaTor.Presentation;
using Xunit;

namespace PelsaTor.Tests
{
    public class MessageContractTests
    {
        [Fact]
        public void RequestAndReplyComeBackEqualThroughTheWireFormat()
        {
            var request = new SMApplicationRequest { TypeId = "GetSettings", ClientID = "PC|1|42", CommandToken = "7", Key = "ProgramSettings" };
            byte[] buffer;
            Assert.True(XmlData.Serialize(request, out buffer));
            SMApplicationMessage read;
            // The type argument picks the message class the bytes are read as.
            Assert.True(XmlData.Deserialize(buffer, typeof(SMApplicationRequest), out read));
            var back = Assert.IsType<SMApplicationRequest>(read);
            Assert.Equal("ProgramSettings", back.Key);
            Assert.Equal("7", back.CommandToken);

            var reply = new SMApplicationMessage
            {
                TypeId = "GetSettings", ClientID = "PC|1|42", CommandToken = "7",
                Params = new List<ParamClass> { new ProgramSettings { BroadbandSupport = true, GpsSupport = false } },
                Result = new ResponseResult { code = 3, value = "busy" }
            };
            Assert.True(XmlData.Serialize(reply, out buffer));
            // Trailing NUL bytes are trimmed before the text is searched. Element names such as
            // program and broadbandsupport are lowercase in the XML.
            string text = Encoding.UTF8.GetString(buffer).TrimEnd('\0');
            Assert.Contains("<program>", text);
            Assert.Contains("<broadbandsupport>true</broadbandsupport>", text);
            Assert.True(XmlData.Deserialize(buffer, typeof(SMApplicationMessage), out read));
            // The single parameter must come back as its concrete ProgramSettings type, not as the
            // ParamClass base.
            var settings = Assert.IsType<ProgramSettings>(Assert.Single(read.Params));
            Assert.True(settings.BroadbandSupport);
            Assert.False(settings.GpsSupport);
            Assert.Equal(3, read.Result.code);
            Assert.Equal("busy", read.Result.value);
            Assert.Equal(reply.ClientID, read.ClientID);
        }
    }
}
