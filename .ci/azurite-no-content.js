// Loaded into Azurite by .ci/start-servers (node --require). Azure Storage answers "204 No Content"
// with "Content-Length: 0"; Azurite leaves the header out. Mono's HttpWebRequest then closes the
// connection after each such answer, and that close can abort a request that another thread is
// writing at the same moment: the server has the request, the storage client sees "Error writing
// headers", retries, and a delete comes back 404. With the header the connection is kept.
const http = require("http");
const writeHead = http.ServerResponse.prototype.writeHead;
http.ServerResponse.prototype.writeHead = function (statusCode, ...rest) {
  if (statusCode === 204) this.setHeader("Content-Length", "0");
  return writeHead.call(this, statusCode, ...rest);
};
